using System;
using UnityEngine;

/// <summary>
/// Plays a screen's enter and leave transitions. Blockers can hold a phase until they finish.
/// </summary>
public class ScreenTransition : MonoBehaviour
{
    [Flags]
    public enum BlockerPhase
    {
        In = 1,
        Post = 2
    }

    /// <summary>
    /// GameStateSwitch finds the transition on the screen's root, so the screen is this object.
    /// </summary>
    public GameObject Screen
    {
        get { return gameObject; }
    }

    public Action<ScreenTransition> TransitionInFinished { get; set; }
    public Action<ScreenTransition> TransitionOutFinished { get; set; }

    public void RegisterTransitionBlocker(ITransitionBlocker blocker, BlockerPhase phases, string transitionName)
    {
        throw new NotImplementedException();
    }

    public void UnregisterTransitionBlocker(ITransitionBlocker blocker, BlockerPhase phases, string transitionName)
    {
        throw new NotImplementedException();
    }
}
