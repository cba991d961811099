using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZenteNix.Unity.Animation;

/// <summary>
/// Plays a screen's enter and leave transitions. Blockers can hold a phase until they finish.
/// </summary>
public class ScreenTransition : MonoBehaviour
{
    /// <summary>
    /// Entering plays the In clip, then holds for the In blockers, then for the Post blockers.
    /// </summary>
    [Flags]
    public enum BlockerPhase
    {
        In = 1,
        Post = 2
    }

    public AnimationClip TransitionInClip;
    public AnimationClip TransitionOutClip;

    private readonly List<Registration> blockers = new List<Registration>();

    /// <summary>
    /// GameStateSwitch finds the transition on the screen's root, so the screen is this object.
    /// </summary>
    public GameObject Screen
    {
        get { return gameObject; }
    }

    public Action<ScreenTransition> TransitionInFinished { get; set; }
    public Action<ScreenTransition> TransitionOutFinished { get; set; }

    /// <summary>
    /// transitionName is the screen entered from, or "Any".
    /// </summary>
    public void RegisterTransitionBlocker(ITransitionBlocker blocker, BlockerPhase phases, string transitionName)
    {
        blockers.Add(new Registration { Blocker = blocker, Phases = phases, TransitionName = transitionName });
    }

    public void UnregisterTransitionBlocker(ITransitionBlocker blocker, BlockerPhase phases, string transitionName)
    {
        blockers.RemoveAll(r => r.Blocker == blocker && r.Phases == phases && r.TransitionName == transitionName);
    }

    private void OnScreenTransitionIn(string previousScreen)
    {
        StartCoroutine(TransitionIn(previousScreen));
    }

    private void OnScreenTransitionOut(string nextScreen)
    {
        StartCoroutine(TransitionOut());
    }

    private IEnumerator TransitionIn(string previousScreen)
    {
        yield return StartCoroutine(Play(TransitionInClip));

        // A blocker registered for both phases is begun once and holds both.
        List<ITransitionBlocker> begun = new List<ITransitionBlocker>();
        yield return StartCoroutine(Hold(BlockerPhase.In, previousScreen, begun));
        yield return StartCoroutine(Hold(BlockerPhase.Post, previousScreen, begun));

        if (TransitionInFinished != null)
        {
            TransitionInFinished(this);
        }
    }

    private IEnumerator TransitionOut()
    {
        yield return StartCoroutine(Play(TransitionOutClip));

        if (TransitionOutFinished != null)
        {
            TransitionOutFinished(this);
        }
    }

    private IEnumerator Play(AnimationClip clip)
    {
        if (clip != null)
        {
            animation.PlayClip(clip);
            yield return StartCoroutine(CustomYields.WaitForAnimation(animation, clip.name));
        }
    }

    private IEnumerator Hold(BlockerPhase phase, string previousScreen, List<ITransitionBlocker> begun)
    {
        foreach (Registration registration in blockers.ToArray())
        {
            if ((registration.Phases & phase) != 0 && (registration.TransitionName == "Any" || registration.TransitionName == previousScreen)
                && !begun.Contains(registration.Blocker))
            {
                begun.Add(registration.Blocker);
                registration.Blocker.BeginBlocking();
            }
        }

        while (begun.Exists(blocker => !blocker.FinishedBlocking))
        {
            yield return null;
        }
    }

    private class Registration
    {
        public ITransitionBlocker Blocker { get; set; }
        public BlockerPhase Phases { get; set; }
        public string TransitionName { get; set; }
    }
}
