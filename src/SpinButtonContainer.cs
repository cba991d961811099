using System;
using UnityEngine;

/// <summary>
/// Holds the buttons of one spin state; the watch-to-earn (W2E) offer reports back through
/// W2ESucceeded and W2EFailed.
/// </summary>
public class SpinButtonContainer : MonoBehaviour
{
    private bool interactive;
    private bool shown;

    /// <summary>
    /// Told true when the W2E offer earned its spins, false when it failed or was cancelled.
    /// </summary>
    public Action<bool> W2ECompleted { get; set; }

    public bool Interactive
    {
        get { return interactive; }
        set
        {
            interactive = value;
            UpdateButtonsInteractivity();
        }
    }

    public bool Shown
    {
        get { return shown; }
        set
        {
            shown = value;
            UpdateButtonsInteractivity();
        }
    }

    public virtual void OnBecomeActiveState()
    {
    }

    public virtual void OnBecomeInactiveState()
    {
    }

    private void Start()
    {
        Initialize();
    }

    protected virtual void Initialize()
    {
        UpdateButtonsInteractivity();
    }

    protected virtual void UpdateButtonsInteractivity()
    {
    }

    protected void W2ESucceeded()
    {
        if (W2ECompleted != null)
        {
            W2ECompleted(true);
        }
    }

    protected void W2EFailed()
    {
        if (W2ECompleted != null)
        {
            W2ECompleted(false);
        }
    }
}
