using System.Collections;
using UnityEngine;

/// <summary>
/// Feedback that plays an animation's default clip and completes when it ends; the host runs its
/// coroutines. Without an animation there is nothing to play, so it completes at once.
/// </summary>
public class AnimationFeedback : IFeedback
{
    private Animation animation;
    private MonoBehaviour coroutineHost;

    public AnimationFeedback(Animation animation, MonoBehaviour coroutineHost)
    {
        this.animation = animation;
        this.coroutineHost = coroutineHost;
    }

    public bool Complete { get; set; }

    public bool BlocksSpin
    {
        get { return false; }
    }

    public void ShowFeedback()
    {
        Complete = animation == null;
        if (!Complete)
        {
            animation.Play();
            coroutineHost.StartCoroutine(CompleteWhenPlayed());
        }
    }

    public void HideFeedback(bool immediate = false)
    {
        if (immediate && animation != null)
        {
            animation.Stop();
        }
    }

    public IFeedback Clone()
    {
        return new AnimationFeedback(animation, coroutineHost);
    }

    private IEnumerator CompleteWhenPlayed()
    {
        yield return coroutineHost.StartCoroutine(CustomYields.WaitForAnimation(animation));
        Complete = true;
    }
}
