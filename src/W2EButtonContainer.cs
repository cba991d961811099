/*
 * Handles the W2E and cancel buttons of a spin-button container whose banner follows its active
 * state. Clicking W2E shows an incentivized ad at W2ELocation when one is available, and the ad's
 * displayed event then decides between W2ESucceeded and W2EFailed. Cancelling, or finding no ad
 * available, goes straight to W2EFailed. Both buttons accept input only while the container is
 * both interactive and shown.
 */
using System;
using UnityEngine;

public class W2EButtonContainer : SpinButtonContainer
{
    public PaidSpinsBannerController Banner;

    public Button W2EButton;

    public Button CancelButton;

    public string W2ELocation;

    public SpinCostConfigVO SpinCostConfig;

    public override void OnBecomeActiveState()
    {
        Banner.ShowBanner();
    }

    public override void OnBecomeInactiveState()
    {
        Banner.HideBanner();
    }

    /// <summary>
    /// Null buttons are skipped, so either one can be left unassigned; the base setup runs after
    /// these subscriptions.
    /// </summary>
    protected override void Initialize()
    {
        if (W2EButton != null)
        {
            W2EButton.ButtonClicked += OnW2EClicked;
        }

        if (CancelButton != null)
        {
            CancelButton.ButtonClicked += OnCancelClicked;
        }

        base.Initialize();
    }

    protected override void UpdateButtonsInteractivity()
    {
        if (W2EButton != null)
        {
            W2EButton.hasInteractivity = Interactive && Shown;
        }

        if (CancelButton != null)
        {
            CancelButton.hasInteractivity = Interactive && Shown;
        }

        base.UpdateButtonsInteractivity();
    }

    private void OnW2EClicked()
    {
        string adNetwork;
        // adNetwork is filled in by the availability check and used only to label the click stat.
        bool isAdAvailable = IncentivizedAdManager.Instance.IsAdAvailable(W2ELocation, out adNetwork);

        if(isAdAvailable)
        {
            Stats.Count(string.Empty, new string[] { "ads", "w2e", W2ELocation, "clicked", adNetwork });
            // These handlers are removed when an ad reports it was displayed; a repeat click before
            // then replaces them rather than adding a second pair.
            IncentivizedAdManager.Instance.AdClicked -= OnClickedRewardVideo;
            IncentivizedAdManager.Instance.AdDisplayed -= OnCompletedRewardVideo;
            IncentivizedAdManager.Instance.AdClicked += OnClickedRewardVideo;
            IncentivizedAdManager.Instance.AdDisplayed += OnCompletedRewardVideo;
            IncentivizedAdManager.Instance.ShowAd(W2ELocation);
        }
        else
        {
            W2EFailed();
        }
    }

    private void OnCancelClicked()
    {
        W2EFailed();
    }

    private void OnClickedRewardVideo(object sender, EventArgs e)
    {
        IncentivizedAdManager.AdClickedEventArgs args = e as IncentivizedAdManager.AdClickedEventArgs;

        if (args != null)
        {
            // Clicks are counted only when the event carries typed click arguments.
            Stats.Count(string.Empty, new string[] { "ads", "w2e", W2ELocation, "ad_clicked", args.Network });        
        }
    }

    private void OnCompletedRewardVideo(object sender, EventArgs e)
    {
        // The handlers are detached only when the sender is the ad manager, but the result is
        // handled either way.
        IncentivizedAdManager source = sender as IncentivizedAdManager;

        if (source != null)
        {
            source.AdClicked -= OnClickedRewardVideo;
            source.AdDisplayed -= OnCompletedRewardVideo;
        }

        IncentivizedAdManager.AdDisplayedEventArgs args = e as IncentivizedAdManager.AdDisplayedEventArgs;

        // A missing or different argument type counts as a failure and records no stat.
        if (args != null)
        {
            Stats.Count(string.Empty, new string[] { "ads", "w2e", W2ELocation, (args.Success ? "success" : "failure"), args.Network });

            if (args.Success)
            {
                W2ESucceeded();        
            }
            else
            {
                W2EFailed();
            }
        }
        else
        {
            W2EFailed();
        }
    }
}
