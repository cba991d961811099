/*
 * Shows a spin counter with two text fields, so a change can animate from the old number in
 * CurrentText to the new one in NextText before SetValue settles on a single visible value.
 * Changes, activation and visibility each play a clip on the attached animation. The enumerator
 * methods wait for their clip and run as coroutines. A warning clip pulses while the display is
 * active, pulsing is enabled, no other clip is playing and the number is at or below
 * WarningThreshold.
 */
using System.Collections;
using ZenteNix.Unity.Animation;
using UnityEngine;

public class RemainingSpinNumberDisplay : MonoBehaviour {
  public int WarningThreshold = 3;
  public TextFormatter CurrentText;
  public TextFormatter NextText;
  public AnimationClip DecrementAnimation;
  public AnimationClip IncrementAnimation;
  public AnimationClip ActiveAnimation;
  public AnimationClip InactiveAnimation;
  public AnimationClip ShowAnimation;
  public AnimationClip HideAnimation;
  public AnimationClip WarningAnimation;
  private bool isActive = true;
  private bool isHidden = false;
  private bool __pulseEnabled = true;

  public int CurrentNumber { get; private set; }
  public bool PulseEnabled {
    get {
      return __pulseEnabled;
    }
    set {
      __pulseEnabled = value;
      // Setting the flag either way stops a warning clip that is already playing; a new pulse
      // starts only at the next UpdatePulse.
      if (animation.IsPlaying(WarningAnimation.name)) {
        animation.FinishCurrent();
        animation.Stop();
      }
    }
  }

  public void SetValue(int number) {
    // Negative numbers show as 0, and NextText is hidden so only CurrentText is visible.
    number = Mathf.Max(0, number);
    CurrentText.SetTextByParams(number);
    NextText.SetTextByParams(number);
    CurrentText.gameObject.SetActive(true);
    NextText.gameObject.SetActive(false);
    CurrentNumber = number;

    UpdatePulse();
  }

  public IEnumerator DecrementTo(int newNumber) {
    SetValue(CurrentNumber);
    NextText.SetTextByParams(newNumber);
    // CurrentNumber already holds the target while the clip plays, so reads during the animation
    // see the new value.
    CurrentNumber = newNumber;

    animation.PlayClip(DecrementAnimation);
    yield return StartCoroutine(CustomYields.WaitForAnimation(animation, DecrementAnimation.name));
    SetValue(newNumber);
  }

  public IEnumerator IncrementTo(int newNumber) {
    SetValue(CurrentNumber);
    // Steps run from CurrentNumber+1 up to newNumber, and the final SetValue settles on newNumber.
    for (int i = CurrentNumber + 1; i <= newNumber; i++) {
      // Going from 3 to 5 plays the clip twice, 3 to 4 and then 4 to 5; a target at or below the
      // current number plays no clip.
      CurrentText.SetTextByParams(i - 1);
      NextText.SetTextByParams(i);
      CurrentNumber = i;

      animation.PlayClip(IncrementAnimation);
      yield return StartCoroutine(CustomYields.WaitForAnimation(animation, IncrementAnimation.name));
    }
    SetValue(newNumber);
  }

  public IEnumerator SetAsActive() {
    isActive = true;
    animation.PlayClip(ActiveAnimation);
    yield return StartCoroutine(CustomYields.WaitForAnimation(animation, ActiveAnimation.name));
    UpdatePulse();
  }

  public void SetAsInactive() {
    isActive = false;
    // The inactive clip is skipped while the display is hidden or mid-decrement, but isActive
    // still changes.
    if (!isHidden && !animation.IsPlaying(DecrementAnimation.name)) {
      animation.PlayClip(InactiveAnimation);
    }
  }

  public void Show(bool immediate) {
    isHidden = false;
    // FinishCurrent runs before the show clip starts and, when immediate is set, right after it as
    // well.
    animation.FinishCurrent();
    animation.PlayClip(ShowAnimation);
    if (immediate) {
      animation.FinishCurrent();
    }
  }

  public void Hide(bool immediate) {
    isHidden = true;
    animation.FinishCurrent();
    animation.PlayClip(HideAnimation);
    if (immediate) {
      animation.FinishCurrent();
    }
  }

  /// <summary>
  /// Called after SetValue and SetAsActive; when no pulse starts, the scale returns to one.
  /// </summary>
  private void UpdatePulse() {
    if (isActive && PulseEnabled && !animation.isPlaying && CurrentNumber <= WarningThreshold) {
      animation.PlayClip(WarningAnimation);
    }
    else {
      transform.localScale = Vector3.one;
    }
  }

  private void OnEnable() {
    transform.localScale = Vector3.one;
  }
}
