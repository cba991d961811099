using UnityEngine;

/// <summary>
/// Tells the components on its object when a finger touches and lifts (OnBeginTouch/OnEndTouch
/// with the finger's id) and where a touching finger is in the world. The pointer is finger 0.
/// </summary>
public class TouchController : MonoBehaviour
{
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            this.SendMessage("OnBeginTouch", 0, SendMessageOptions.DontRequireReceiver);
        }
        if (Input.GetMouseButtonUp(0))
        {
            this.SendMessage("OnEndTouch", 0, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// False when the finger is not touching.
    /// </summary>
    public bool getTouchLocation(int fingerId, out Vector3 worldPosition)
    {
        worldPosition = Vector3.zero;
        if (fingerId != 0 || !Input.GetMouseButton(0))
        {
            return false;
        }
        worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        return true;
    }
}
