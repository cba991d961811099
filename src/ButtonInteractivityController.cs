using UnityEngine;

/// <summary>
/// Sets an interactivity state on a button. This is done via script so that a ScriptableObject can
/// control the interactivity state of buttons that only exist in the game at runtime
/// </summary>
public class ButtonInteractivityController : MonoBehaviour
{
    public bool HasInteractivity = false;
    public bool SetOnStart; // Set the interactivity in the Start() method so that the button active state can change first in the Awake() method

    /// <summary>
    /// Starts false, so a true HasInteractivity is applied in the first LateUpdate even without
    /// SetOnStart.
    /// </summary>
    private bool lastHasInteractivity = false; // for change detection

    public void SetInteractivity( bool hasInteractivity )
    {
        this.lastHasInteractivity = hasInteractivity;
        // Includes inactive children so buttons hidden now still get the state.
        var buttons = GetComponentsInChildren<Button>( true );
        foreach ( var button in buttons ) {
            button.hasInteractivity = hasInteractivity;
        }
    }

    private void Start()
    {
        if ( SetOnStart ) {
            SetInteractivity( HasInteractivity );
        }
    }

    private void LateUpdate()
    {
        // Applies inspector or external changes to HasInteractivity once, only when they differ
        // from the last applied value.
        if ( HasInteractivity != lastHasInteractivity ) {
            SetInteractivity( HasInteractivity );
        }
    }

}
