using UnityEngine;

/// <summary>
/// Touch area whose vertical drags move a SwipeList. The list takes the box's dead zone and swipe
/// settings when it is set.
/// </summary>
public class SwipeListBox : Gesture
{
    public float DeadZone = 0.3f;
    public float SwipeVelocityThreshold = 5f;
    public float SwipeToleranceTime = 0.1f;

    private SwipeList swipeList;
    private float lastY;

    public SwipeList SwipeList
    {
        get { return swipeList; }
        set
        {
            swipeList = value;
            swipeList.DeadZone = DeadZone;
            swipeList.SwipeVelocity = SwipeVelocityThreshold;
            swipeList.SwipeToleranceTime = SwipeToleranceTime;
        }
    }

    private void OnMouseDown()
    {
        lastY = GetMousePosition().y;
        swipeList.StartDrag(Time.time);
    }

    private void OnMouseDrag()
    {
        float y = GetMousePosition().y;
        swipeList.ApplyDrag(y - lastY, Time.time);
        lastY = y;
    }

    private void OnMouseUp()
    {
        swipeList.FinishDrag(Time.time);
    }
}
