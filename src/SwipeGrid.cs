/*
 * Feeds one mouse drag into a major SwipeList and into the minor SwipeList at CurrentMinorIndex,
 * one list taking horizontal motion and the other vertical. Whichever list leaves its dead zone
 * first raises Moved, and the handler locks the other axis until the mouse is released, so a drag
 * moves along one axis only. A major release sets CurrentMinorIndex to the major's new index,
 * which picks the minor list that later drags reach. Dead zone, velocity and tolerance settings
 * are copied into each list when it is attached.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A Swipe Grid is a control that has two axes of SwipeLists. One of these axes is deemed the "major"
/// axis, while the other axis can have different current-index positions for each item along the 
/// major axis. This can be used, for example, to create a list of collapsable object
/// groups. Each element of a major axis corresponds to a specific minor axis, which can have multiple
/// elements, and the overall SwipeGrid has a current index into the minor axis lists.
/// </summary>
public class SwipeGrid : Gesture
{
    public bool MajorIsHorizontal = false;

    public int CurrentMinorIndex { get; set; }
    private SwipeList majorSwipeList;
    private bool majorLocked;
    private bool minorLocked;
    private float lastX;
    private float lastY;

    public float MajorDeadZone = 0.3f;
    public float MinorDeadZone = 0.2f;
    public float MajorSwipeVelocityThreshold = 5f;
    public float MinorSwipeVelocityThreshold = 5f;
    public float MajorSwipeToleranceTime = 0.1f;
    public float MinorSwipeToleranceTime = 0.1f;
    public float MajorDeltaScale = 1f;
    public float MinorDeltaScale = 1f;

    private List<SwipeList> minorSwipeLists = new List<SwipeList>();
    
    public SwipeList GetMajor()
    {
        return majorSwipeList;
    }
    
    /// <summary>
    /// Detaches the handlers from any previous major so that it no longer drives the minor index or
    /// the lock.
    /// </summary>
    public void SetMajor(SwipeList list)
    {
        if (majorSwipeList != null)
        {
            majorSwipeList.Moved -= OnMajorMoved;
            majorSwipeList.Released -= OnMajorReleased;
        }

        majorSwipeList = list;
        majorSwipeList.Moved += OnMajorMoved;
        majorSwipeList.Released += OnMajorReleased;
        majorSwipeList.DeadZone = MajorDeadZone;
        majorSwipeList.SwipeVelocity = MajorSwipeVelocityThreshold;
        majorSwipeList.SwipeToleranceTime = MajorSwipeToleranceTime;
    }
    
    public SwipeList GetMinor(int index)
    {
        if (index >= 0 && index < minorSwipeLists.Count)
        {
            return minorSwipeLists[index];
        }
        
        return null;
    }
    
    /// <summary>
    /// With index -1 the list is appended and its position returned; otherwise it is inserted at
    /// index and that index is returned. A null list is stored as an empty slot that the drag
    /// handlers skip.
    /// </summary>
    public int InsertMinor(SwipeList list, int index = -1)
    {
        if(list != null)
        {
            list.Moved += OnMinorMoved;
            list.DeadZone = MinorDeadZone;
            list.SwipeVelocity = MinorSwipeVelocityThreshold;
            list.SwipeToleranceTime = MinorSwipeToleranceTime;
        }

        int toReturn = index;

        if (index == -1)
        {
            minorSwipeLists.Add(list);
            toReturn = minorSwipeLists.Count - 1;
        }
        else
        {
            minorSwipeLists.Insert(index, list);
        }

        return toReturn;
    }

    private void OnMouseDown()
    {
        Vector3 worldPoint = GetMousePosition();
        lastX = worldPoint.x;
        lastY = worldPoint.y;
        
        if(majorSwipeList != null)
        {
            majorSwipeList.StartDrag(Time.time);
        }
        
        if(CurrentMinorIndex < minorSwipeLists.Count && minorSwipeLists[CurrentMinorIndex] != null)
        {
            minorSwipeLists[CurrentMinorIndex].StartDrag(Time.time);
        }
    }

    private void OnMouseDrag()
    {
        Vector3 worldPoint = GetMousePosition();
        
        // X is reversed so that dragging left gives a positive delta, while moving up gives a
        // positive Y.
        float deltaX = lastX - worldPoint.x;
        float deltaY = worldPoint.y - lastY;
        
        if(!majorLocked && majorSwipeList != null)
        {
            // Scaling works in place, so when the major is unlocked the minor gets both scales.
            // For example, with MajorDeltaScale 2 and MinorDeltaScale 1.5, a raw 1 unit reaches
            // the minor as 3.
            deltaX *= MajorDeltaScale;
            deltaY *= MajorDeltaScale;
            // The dead zone is scaled with the delta, so leaving it still takes MajorDeadZone of
            // raw pointer travel.
            majorSwipeList.DeadZone = MajorDeadZone * MajorDeltaScale;
            majorSwipeList.ApplyDrag(MajorIsHorizontal ? deltaX : deltaY, Time.time);
            
        }
        
        // The major is driven first, so if it leaves its dead zone in this call, its Moved has
        // already set minorLocked and the minor gets nothing.
        if(!minorLocked && CurrentMinorIndex < minorSwipeLists.Count && minorSwipeLists[CurrentMinorIndex] != null)
        {
            deltaX *= MinorDeltaScale;
            deltaY *= MinorDeltaScale;
            minorSwipeLists[CurrentMinorIndex].DeadZone = MinorDeadZone * MinorDeltaScale;
            minorSwipeLists[CurrentMinorIndex].ApplyDrag(MajorIsHorizontal ? deltaY : deltaX, Time.time);
        }
        
        lastX = worldPoint.x;
        lastY = worldPoint.y;
    }
    
    private void OnMouseUp()
    {
        // The axis locks last for one press only.
        majorLocked = false;
        minorLocked = false;
        
        // The major finishes first, so its Released can change CurrentMinorIndex before the minor
        // is finished.
        if(majorSwipeList != null)
        {
            majorSwipeList.FinishDrag(Time.time);
        }
        
        if(CurrentMinorIndex < minorSwipeLists.Count && minorSwipeLists[CurrentMinorIndex] != null)
        {
            minorSwipeLists[CurrentMinorIndex].FinishDrag(Time.time);
        }
    }

    private void OnMajorMoved(object sender, SwipeList.MovedEventArgs e)
    {
        minorLocked = true;
    }
    
    private void OnMajorReleased(object sender, SwipeList.ReleasedEventArgs e)
    {
        CurrentMinorIndex = e.NewIndex;
    }
    
    private void OnMinorMoved(object sender, SwipeList.MovedEventArgs e)
    {
        majorLocked = true;
    }
}
