using UnityEngine;

/// <summary>
/// Enables and disables gameobjects when the button is clicked
/// </summary>
public class SetActiveOnButton : ButtonResponder
{
    public GameObject Target; // Gameobject to be set active/inactive
    public bool ActiveState = true; // The state to be set on the target

    protected override void OnButtonClick()
    {
        // With no Target the click is ignored, so overrides of OnSetActive may assume Target is
        // set.
        if( Target != null ) {
            OnSetActive();
        }
    }

    protected virtual void OnSetActive()
    {
        Target.SetActive( ActiveState );
    }

}
