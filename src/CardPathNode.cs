using UnityEngine;

public class CardPathNode : MonoBehaviour
{
	public CircularInterpolation FromPrevious;

	/// <summary>
	/// Only the clone's Clockwise is set false, never FromPrevious itself, so the reverse always
	/// runs counter-clockwise.
	/// </summary>
	public Interpolation GetToPreviousInterpolation()
	{
		CircularInterpolation reverseInterpolation = FromPrevious.Clone(null) as CircularInterpolation;
		reverseInterpolation.Clockwise = false;
		return reverseInterpolation;
	}
}
