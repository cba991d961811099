/*
 * Forwards the mouse events Unity raises on this object's collider to ProxiedObject by
 * SendMessage. Each kind of event is gated by its own public flag. The down and entered flags make
 * sure each press and each hover is forwarded once, whichever path reports it first.
 */
using UnityEngine;

public class ClickProxy : MonoBehaviour
{
    public bool MouseDown = true;
    public bool MouseUp = true;
    public bool MouseUpAsButton = true;
    public bool MouseExit = true;
    public bool MouseEnter = true;
    public GameObject ProxiedObject;

    private bool down;
    private bool entered;

    /// <summary>
    /// Polls for a left-button release every frame, so a press that ends off the collider still
    /// reaches OnMouseUp. The down flag keeps the release from being forwarded twice when Unity
    /// also calls OnMouseUp.
    /// </summary>
    void Update()
    {
        // Check if MouseUp while dragging
        if (Input.GetMouseButtonUp(0))
        {
            OnMouseUp();
            return;
        }
    }

    void OnMouseDown()
    {
        if (!down)
        {
            down = true;

            if (MouseDown && ProxiedObject != null)
            {
                ProxiedObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void OnMouseUp()
    {
        if (down)
        {
            down = false;
            if (MouseUp && ProxiedObject != null)
            {
                ProxiedObject.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
            }

            // OnMouseUpAsButton is forwarded only while the pointer is still over the collider,
            // which the entered flag tracks.
            if (entered && MouseUpAsButton && ProxiedObject != null)
            {
                ProxiedObject.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void OnMouseExit()
    {
        if (entered)
        {
            entered = false;
            if (MouseExit && ProxiedObject != null)
            {
                ProxiedObject.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void OnMouseEnter()
    {
        if (!entered)
        {
            entered = true;
            if (MouseEnter && ProxiedObject != null)
            {
                ProxiedObject.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
