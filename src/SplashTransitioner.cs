/*
 * Moves the game off the splash screen once startup has finished. It picks the board scene when a
 * saved game exists, may play a haptics bumper first, and then calls the inherited transition.
 */
using UnityEngine;
using System.Collections;

using ZenteNix.Haptics;
using ZenteNix.Unity.Animation;

/// <summary>
/// Transitions to another state when a bumper finishes.
/// </summary>
public class SplashTransitioner : ScreenTransitioner
{
	public string InGameSceneName = "BoardScene";
	public string ShowBumperConfigName = "Haptics.BumperEnabled";
	public GameObject HapticsBumper;
	public AnimationClip PreBumper;
	public float HapticsPreDelay = 0.15f;
	public float HapticsPostDelay = 0.0f;
	public string HapticsEffectName = "preroll";

	private void Start()
	{
		Startup startup = transform.root.GetComponent<Startup>();

		// With no Startup on the root, or one that has already finished, it goes on at once rather
		// than waiting for an event that has already fired.
		if (startup != null && !startup.IsStartupComplete)
		{
			startup.StartupComplete += OnStartupComplete;
		}
		else
		{
			OnStartupComplete();
		}
	}

	private void OnStartupComplete()
	{
		PersistentGameState gameState = PlayerSingleton.Instance.GetComponent<PersistentGameState>();

		if (gameState.CurrentState != null)
		{
			screenName = InGameSceneName;
		}

		// The bumper needs haptics to be on and the config flag to be true; an absent flag counts
		// as false.
		if (HapticsManager.Instance.HapticsEnabled && PlayerSingleton.Get<RuntimeConfiguration>().GetBoolValue(ShowBumperConfigName, false))
		{
			StartCoroutine(ShowBumper());
		}
		else
		{
			OnBumperComplete();
		}
	}

	private IEnumerator ShowBumper()
	{
		// The inherited delaySeconds is replaced by the post-bumper delay only on this path.
		delaySeconds = HapticsPostDelay;
		animation.PlayClip(PreBumper);
		yield return StartCoroutine(CustomYields.WaitForAnimation(animation, PreBumper.name));

		GameObject bumper = GameObjectUtils.InstantiateChild(HapticsBumper, gameObject);
		// This is started without waiting, so the effect fires HapticsPreDelay seconds into the
		// bumper's own animation.
		StartCoroutine(PlayHapticEffect());
	    yield return StartCoroutine(CustomYields.WaitForAnimation(bumper.animation));

		OnBumperComplete();
	}

	private IEnumerator PlayHapticEffect()
	{
		yield return new WaitForSeconds(HapticsPreDelay);
		HapticsManager.Instance.PlayEffect(HapticsEffectName, -1.0f);
	}

	private void OnBumperComplete()
	{
		OnTransition();
	}
}
