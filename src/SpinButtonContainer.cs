using System;
using UnityEngine;

/// <summary>
/// Holds the buttons of one spin state; the watch-to-earn (W2E) offer reports back through
/// W2ESucceeded and W2EFailed.
/// </summary>
public class SpinButtonContainer : MonoBehaviour
{
    protected bool Interactive { get; private set; }

    protected bool Shown { get; private set; }

    public virtual void OnBecomeActiveState()
    {
        throw new NotImplementedException();
    }

    public virtual void OnBecomeInactiveState()
    {
        throw new NotImplementedException();
    }

    protected virtual void Initialize()
    {
        throw new NotImplementedException();
    }

    protected virtual void UpdateButtonsInteractivity()
    {
        throw new NotImplementedException();
    }

    protected void W2ESucceeded()
    {
        throw new NotImplementedException();
    }

    protected void W2EFailed()
    {
        throw new NotImplementedException();
    }
}
