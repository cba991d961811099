using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's button: raises ButtonDown, ButtonUp and ButtonClicked from the pointer on its
/// collider while it has interactivity, and plays the press effect of a ButtonInteractionListener
/// on its object.
/// </summary>
public class Button : MonoBehaviour
{
    public bool hasInteractivity = true;

    public Action ButtonClicked { get; set; }
    public Action ButtonDown { get; set; }
    public Action ButtonUp { get; set; }

    private bool pressed;

    void OnMouseDown()
    {
        pressed = hasInteractivity;
        if (pressed)
        {
            Raise(ButtonDown, "OnButtonDown");
        }
    }

    // Up ends every press that began while interactive, so the press effect is always undone.
    void OnMouseUp()
    {
        if (pressed)
        {
            Raise(ButtonUp, "OnButtonUp");
        }
    }

    // Sent after OnMouseUp only when the pointer is released over this collider.
    void OnMouseUpAsButton()
    {
        if (pressed && hasInteractivity)
        {
            Raise(ButtonClicked, "OnButtonClicked");
        }
    }

    /// <summary>
    /// The listener is called directly, not by SendMessage: responders on this object share the
    /// handler names and would get each press twice, once from the message and once from the event.
    /// </summary>
    private void Raise(Action buttonEvent, string listenerHandler)
    {
        ButtonInteractionListener listener = GetComponent<ButtonInteractionListener>();
        if (listener != null && listener.enabled)
        {
            typeof(ButtonInteractionListener).GetMethod(listenerHandler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(listener, null);
        }
        if (buttonEvent != null)
        {
            buttonEvent();
        }
    }
}
