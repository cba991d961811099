// WARNING
// Never use the name of this component's own handlers (OnButtonClick, OnButtonDown)
// as the message, or the message recurses!!!
using UnityEngine;

/// <summary>
/// The Button Redispatcher handles sending ButtonResponder events as a message
/// to the other components on its own game object.
/// </summary>
public class ButtonRedispatcher : ButtonResponder
{
    public string message; // outside message to call
    public bool UseButtonDown; // sends the message at ButtonDown instead of ButtonClicked

    /// <summary>
    /// Only one of click or down sends the message, chosen by UseButtonDown.
    /// </summary>
    protected override void OnButtonClick()
    {
        if( !UseButtonDown ) {
            // SendMessage reaches every component on this object, including this one, so the
            // message name must not be one of these handlers.
            SendMessage( message );
        }
    }

    protected override void OnButtonDown()
    {
        if( UseButtonDown ) {
            SendMessage( message );
        }
    }
}
