using UnityEngine;

/// <summary>
/// ButtonResponder subscribes to the events of a button.  ButtonResponder
/// isn't designed to be instantiated directly.  Instead, extend it and override
/// OnButtonClick, OnButtonDown, OnButtonUp.
/// </summary>
public class ButtonResponder : MonoBehaviour
{
    // This needs to exist in the inspector so that the button
    // can dispatch events
    public Button button;

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps a disabled responder from receiving
    /// events and avoids double subscription on re-enable.
    /// </summary>
    private void OnEnable()
    {
        // Without a button assigned nothing is subscribed and the handlers never run.
        if( button != null ) {
            button.ButtonClicked += OnButtonClick;
            button.ButtonDown += OnButtonDown;
            button.ButtonUp += OnButtonUp;
        }
    }

    private void OnDisable()
    {
        if( button != null ) {
            button.ButtonClicked -= OnButtonClick;
            button.ButtonDown -= OnButtonDown;
            button.ButtonUp -= OnButtonUp;
        }
    }

    protected virtual void OnButtonClick() {}
    protected virtual void OnButtonDown() {}
    protected virtual void OnButtonUp() {}
}
