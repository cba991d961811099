using UnityEngine;

/// <summary>
/// Gestures determine whether the user has performed a certain motion while is touching on the game object. The game
/// object must have a collider in order to get gesture events.
///
/// Subclasses of Gesture determine which type of motion is captured.
///
/// Gesture is an abstract class, it does not handle any motions on its own
/// </summary>
public class Gesture : MonoBehaviour
{
    protected Vector3 GetMousePosition()
    {
        // Converts at z = 0 using Camera.main, which must exist; with a perspective camera this
        // maps to the camera position.
        return Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0.0f));
    }
}
