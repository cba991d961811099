using System;
using UnityEngine;

/// <summary>
/// Feedback that plays an animation; the host runs its coroutines.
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
        get { throw new NotImplementedException(); }
    }

    public void ShowFeedback()
    {
        throw new NotImplementedException();
    }

    public void HideFeedback(bool immediate = false)
    {
        throw new NotImplementedException();
    }

    public IFeedback Clone()
    {
        throw new NotImplementedException();
    }
}
