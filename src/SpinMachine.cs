/*
 * Plays the machine's press and release clips in response to the down, up and click events of its
 * buttons, so that a new clip does not cut into one already running. When another clip is playing,
 * the new one is queued by a coroutine until the Animation goes idle.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Plays optional press and release animations when any of the machine's buttons are used.
/// </summary>
public class SpinMachine: MonoBehaviour 
{
	public Button[] Buttons;
	public AnimationClip PressAnim;
	public AnimationClip ReleaseAnim;
	public float BlendTime = 0.3f;

	/// <summary>
	/// Hands this object's Animation to the display, wrapped as one feedback item.
	/// </summary>
	public void NeedCoins(InGameFeedbackDisplay feedbackDisplay)
	{
		feedbackDisplay.Show(new AnimationFeedback(animation, this));
	}

	// Use this for initialization
	void Start () 
	{
		foreach (Button button in Buttons)
		{
			button.ButtonDown += OnButtonDown;
			button.ButtonUp += OnButtonUp;
			button.ButtonClicked += OnButtonClicked;
		}
	}

	private void OnButtonDown()
	{
		if (animation != null && PressAnim != null)
		{
			if (!animation.isPlaying)
			{
				animation.Play(PressAnim.name);
			}
			else if (ReleaseAnim != null && animation.IsPlaying(ReleaseAnim.name))
			{
				// A press during the release clip waits for the release to end, while a press
				// during the press clip itself is ignored.
				StartCoroutine(PlayQueuedAnim(PressAnim.name));
			}
		}
	}
	
	private void OnButtonUp()
	{
		if (animation != null && ReleaseAnim != null)
		{
			if (!animation.isPlaying)
			{
				animation.Play(ReleaseAnim.name);
			}
			// This is checked separately from the idle branch, so a release that comes while a
			// press is running is queued to follow it.
			if(PressAnim != null && animation.IsPlaying(PressAnim.name))
			{
				StartCoroutine(PlayQueuedAnim(ReleaseAnim.name));
			}
		}
	}

	private void OnButtonClicked()
	{
		if (animation != null && ReleaseAnim != null)
		{
			if (!animation.isPlaying)
			{
				animation.Play(ReleaseAnim.name);
			}
			if(PressAnim != null && animation.IsPlaying(PressAnim.name))
			{
				StartCoroutine(PlayQueuedAnim(ReleaseAnim.name));
			}
		}
	}

	/// <summary>
	/// Polls once per frame until no clip is playing, then starts the named clip.
	/// </summary>
	private IEnumerator PlayQueuedAnim(string animName)
	{
		while (animation.isPlaying)
		{
			yield return null;
		} 
		animation.Play(animName);
	}
}
