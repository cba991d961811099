/*
 * Runs a flip clip as a feedback item that never blocks spinning. Showing it clears Complete,
 * raises FlippedByFeedback, and sets Complete again once the flip coroutine ends; with no clip
 * assigned, there is nothing to wait for.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animation))]
public class SpinnerController : MonoBehaviour, IFeedback 
{
	public AnimationClip FlipAnimation;

	#region IFeedback
	public bool Complete { get; set; }
	public bool BlocksSpin { get { return false; } }
	public System.Action FlippedByFeedback { get; set; }
	
	public void ShowFeedback()
	{
		Complete = false;

		if (FlippedByFeedback != null)
			FlippedByFeedback();

		StartCoroutine(CoShowFeedback());
	}

	public void HideFeedback(bool immediate = false) 
	{ 
	}

	/// <summary>
	/// Returns this same instance, so every clone shares one Complete flag and one callback.
	/// </summary>
	public IFeedback Clone()
	{
		return this;
	}
	#endregion

	public IEnumerator Flip()
	{
		if (FlipAnimation != null)
		{
			animation.Play(FlipAnimation.name);
			yield return StartCoroutine(CustomYields.WaitForAnimation(animation, FlipAnimation.name));
		}	
	}

	private IEnumerator CoShowFeedback()
	{	
		yield return StartCoroutine(Flip());
		Complete = true;
	}
}
