using UnityEngine;

/// <summary>
/// Sits on the root of each screen's scene: once loaded, the root becomes a screen under the
/// GameStateSwitch, which is told through OnSceneRootLoaded.
/// </summary>
public class SceneRoot : MonoBehaviour
{
    private void Awake()
    {
        GameStateSwitch stateSwitch = FindObjectOfType<GameStateSwitch>();
        transform.parent = stateSwitch.transform;
        stateSwitch.SendMessage("OnSceneRootLoaded", gameObject);
    }
}
