using UnityEngine;
using System;

/// <summary>
/// Drag
///
/// Used to detect whether an object is being dragged, and how far it moved from its previous poisition. Sends a message
/// "OnDrag" to its own game object, and belongs on the same game object as the object that wants to know about the drag
/// deltas.
/// </summary>
public class Drag : Gesture
{
    /// <summary>
    /// Each flag zeroes that part of the delta while the total drag from the press point lies on
    /// that side of it.
    /// </summary>
    public bool disableNegativeX;
    public bool disablePositiveX;
    public bool disableNegativeY;
    public bool disablePositiveY;
    
    private Vector3 _originalMousePos;
    private float _lastX;
    private float _lastY;

    private bool _didDrag;

    public delegate void DragDelegate(GameObject obj, Vector2 delta);

    public DragDelegate OnDrag { get; set; }
    public Action<GameObject> OnDragStop { get; set; }
    
    void OnMouseDown()
    {
        _originalMousePos = GetMousePosition();
        _lastX = _originalMousePos.x;
        _lastY = _originalMousePos.y;
        _didDrag = false;
    }
    
    void OnMouseUp()
    {
        if (_didDrag)
        {
            SendMessage("OnDragStop", SendMessageOptions.DontRequireReceiver);
            if (OnDragStop != null)
            {
                OnDragStop(gameObject);
            }
        }
    }
    
    void OnMouseDrag()
    {
        Vector3 currentPos = GetMousePosition();
        // Mouse drag is raised every frame while held, so frames without movement are skipped and
        // do not count as a drag.
        if (_lastX != currentPos.x || _lastY != currentPos.y)
        {
            _didDrag = true;
            Vector2 delta = new Vector2(currentPos.x - _lastX, currentPos.y - _lastY);
            // The direction limits are measured from the press point, not from the last frame.
            Vector2 totalDelta = new Vector2(currentPos.x - _originalMousePos.x, currentPos.y - _originalMousePos.y);
            
            if (disableNegativeX && totalDelta.x < 0.0f)
            {
                delta.x = 0.0f;
            }
            
            if (disablePositiveX && totalDelta.x > 0.0f)
            {
                delta.x = 0.0f;
            }
            
            if (disableNegativeY && totalDelta.y < 0.0f)
            {
                delta.y = 0.0f;
            }
            
            if (disablePositiveY && totalDelta.y > 0.0f)
            {
                delta.y = 0.0f;
            }
            
            _lastX = currentPos.x;
            _lastY = currentPos.y;
            SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
            
            if (OnDrag != null)
            {
                OnDrag(gameObject, delta);
            }
        }
    }
}
