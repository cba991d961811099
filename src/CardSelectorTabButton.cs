using UnityEngine;

/// <summary>
/// Tab of the card selector, with a selected look and a notification badge.
/// </summary>
public class CardSelectorTabButton : Button
{
    public GameObject SelectedState;
    public GameObject UnselectedState;
    public GameObject NotificationBadge;

    private bool __selected;
    public bool Selected
    {
        get { return __selected; }
        set
        {
            __selected = value;
            SetActive(SelectedState, value);
            SetActive(UnselectedState, !value);
        }
    }

    private bool __notificationActive;
    public bool NotificationActive
    {
        get { return __notificationActive; }
        set
        {
            __notificationActive = value;
            SetActive(NotificationBadge, value);
        }
    }

    /// <summary>
    /// The tab was opened, so the badge has done its job.
    /// </summary>
    public void UseNotification()
    {
        NotificationActive = false;
    }

    private static void SetActive(GameObject state, bool active)
    {
        if (state != null)
        {
            state.SetActive(active);
        }
    }
}
