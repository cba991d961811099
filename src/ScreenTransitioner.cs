using System.Collections;
using UnityEngine;

/// <summary>
/// Moves to the screen screenName, delaySeconds after OnTransition.
/// </summary>
public class ScreenTransitioner : MonoBehaviour
{
    public string screenName;
    public float delaySeconds;

    protected void OnTransition()
    {
        StartCoroutine(TransitionAfterDelay());
    }

    private IEnumerator TransitionAfterDelay()
    {
        yield return new WaitForSeconds(delaySeconds);

        // The GameStateSwitch holding this screen is among its parents.
        SendMessageUpwards("OnTransitionToScreen", screenName);
    }
}
