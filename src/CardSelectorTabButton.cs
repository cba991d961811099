using System;
using UnityEngine;

/// <summary>
/// Tab of the card selector, with a selected look and a notification badge.
/// </summary>
public class CardSelectorTabButton : MonoBehaviour
{
    public Action ButtonClicked { get; set; }

    public bool Selected { get; set; }

    public bool NotificationActive { get; set; }

    public void UseNotification()
    {
        throw new NotImplementedException();
    }
}
