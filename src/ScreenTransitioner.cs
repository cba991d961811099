using System;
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
        throw new NotImplementedException();
    }
}
