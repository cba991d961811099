/*
 * Switches a spin icon between an unused and a used look, each a child object turned on or off,
 * and plays the matching clip on the required Animation component. A delayed use waits for its
 * clip to end before swapping the two objects.
 */
using UnityEngine;
using System.Collections;

using ZenteNix.Unity.Animation;

[RequireComponent(typeof(Animation))]
public class SpinIcon : MonoBehaviour 
{
	public GameObject UnusedState;
	public GameObject UsedState; 
	public AnimationClip UseAnimation;
	public AnimationClip ResetAnimation;
	public AnimationClip RevealAnimation;
	
	public void Reset()
	{
		UnusedState.SetActive(true);
		UsedState.SetActive(false);
		animation.PlayClip(ResetAnimation);
		// Sample applies the pose of the reset clip that just started at once, instead of waiting
		// for the next animation update.
		animation.Sample();
	}

	public void Use(bool immediate = false)
	{
		// UsedState stays off while the use clip plays, and comes on when it ends.
		UsedState.SetActive(false);

		if (immediate)
		{
			UsedState.SetActive(true);
			UnusedState.SetActive(false);
		}
		else
		{
			StartCoroutine(PlayUseAnim());
		}
	}

	public void Reveal()
	{
		UnusedState.SetActive(true);
		UsedState.SetActive(false);
		animation.PlayClip(RevealAnimation);
	}

	private IEnumerator PlayUseAnim()
	{
		animation.PlayClip(UseAnimation);
		yield return StartCoroutine(CustomYields.WaitForAnimation(animation, UseAnimation.name));
		UnusedState.SetActive(false);
		UsedState.SetActive(true);
	}
}
