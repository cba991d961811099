/*
 * Turns a mouse drag on this object into discrete swipe events. Once the pointer travels past a
 * threshold, in world units, from its reference point, a message and an Action fire for that
 * direction. The reference then resets to the pointer, so one long drag can yield several swipes.
 * OnMouseDown sets the first reference and clears the last direction.
 */
using UnityEngine;

/// <summary>
/// Swipe
///
/// Used to detect whether or not an object swiped. Sends messages "OnSwipeRight", "OnSwipeUp", "OnSwipeLeft", and
/// "OnSwipeDown" to its own game object. Belongs on the same game object that needs to know that a swipe has been
/// performed.
/// </summary>
public class Swipe : Gesture
{
    public enum Direction { None, Right, Up, Left, Down };

    public bool allowMultiple;
    public float horizontalThreshold = 1f;
    public float verticalThreshold = 1f;

    public System.Action<GameObject> OnSwipeRight { get; set; }
    public System.Action<GameObject> OnSwipeLeft { get; set; }
    public System.Action<GameObject> OnSwipeUp { get; set; }
    public System.Action<GameObject> OnSwipeDown { get; set; }

    private Vector3 originalMousePos;
    private Direction lastDirection;

    void OnMouseDown()
    {
        originalMousePos = GetMousePosition();
        lastDirection = Direction.None;
    }

    void OnMouseDrag()
    {
        Vector3 pos = GetMousePosition();
        float delta_x = pos.x - originalMousePos.x;
        float delta_y = pos.y - originalMousePos.y;

        // Horizontal is tested before vertical, so a diagonal past both thresholds reports Right
        // or Left. A direction blocked by CanDragMultiple falls through to the next test.
        if (delta_x > horizontalThreshold && CanDragMultiple(Direction.Right))
        {
            // Resetting the reference means the next swipe needs another full threshold of travel.
            // Example: with threshold 1, moving the pointer x from 0 to 1.2 fires Right and makes
            // 1.2 the new reference.
            originalMousePos = pos;
            lastDirection = Direction.Right;
            SendMessage("OnSwipeRight", SendMessageOptions.DontRequireReceiver);
            if (OnSwipeRight != null)
            {
                OnSwipeRight(gameObject);
            }
        }
        else if (delta_x < -1f * horizontalThreshold && CanDragMultiple(Direction.Left))
        {
            originalMousePos = pos;
            lastDirection = Direction.Left;
            SendMessage("OnSwipeLeft", SendMessageOptions.DontRequireReceiver);
            if (OnSwipeLeft != null)
            {
                OnSwipeLeft(gameObject);
            }
        }
        else if (delta_y > verticalThreshold && CanDragMultiple(Direction.Up))
        {
            originalMousePos = pos;
            lastDirection = Direction.Up;
            SendMessage("OnSwipeUp", SendMessageOptions.DontRequireReceiver);
            if (OnSwipeUp != null)
            {
                OnSwipeUp(gameObject);
            }
        }
        else if (delta_y < -1f * verticalThreshold && CanDragMultiple(Direction.Down))
        {
            originalMousePos = pos;
            lastDirection = Direction.Down;
            SendMessage("OnSwipeDown", SendMessageOptions.DontRequireReceiver);
            if (OnSwipeDown != null)
            {
                OnSwipeDown(gameObject);
            }
        }
    }
    
    /// <summary>
    /// Without allowMultiple, a direction cannot fire twice in a row within one press. Swiping
    /// another way in between unblocks it.
    /// </summary>
    private bool CanDragMultiple(Direction direction)
    {
        return allowMultiple || lastDirection != direction;
    }
}
