using UnityEngine;

public class CardPathNode : MonoBehaviour
{
	public CircularInterpolation FromPrevious;

	/// <summary>
	/// Only the clone's Clockwise is flipped, never FromPrevious itself, so the reverse runs the
	/// same arc the other way.
	/// </summary>
	public Interpolation GetToPreviousInterpolation()
	{
		CircularInterpolation reverseInterpolation = FromPrevious.Clone(null) as CircularInterpolation;
		reverseInterpolation.Clockwise = !FromPrevious.Clockwise;
		return reverseInterpolation;
	}
}
