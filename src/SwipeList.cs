/*
 * Tracks a one-dimensional offset over a sorted list of stop offsets and turns a drag into a
 * chosen index. StartDrag records where the touch began. ApplyDrag moves the offset once it has
 * passed a dead zone and notes fast samples as a possible swipe. FinishDrag adds one step in the
 * swipe's direction when the swipe qualifies, then raises Released. The owner moves any visuals in
 * response to Moved and Released.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A SwipeList is a class which allows continuous touch-movements to be translated into a single index value (over a set
/// of offset values) when the touch event ends. This class doesn't move the object directly, instead receiving notifications
/// that the drag action has enough momentum or has ended.
/// </summary>
[System.Serializable]
public class SwipeList
{
    public class TouchedEventArgs
    {
        public TouchedEventArgs(){}
    }

    public class ReleasedEventArgs
    {
        public ReleasedEventArgs(int newIndex, float velocity = 0)
        {
            NewIndex = newIndex;
            Velocity = velocity;
        }

        public int NewIndex { get; private set; }
        public float Velocity { get; private set; }
    }

    public class MovedEventArgs
    {
        public MovedEventArgs(float delta)
        {
            Delta = delta;
        }

        public float Delta { get; private set; }
    }

    public delegate void TouchedEventHandler(object sender, TouchedEventArgs e);
    public delegate void ReleasedEventHandler(object sender, ReleasedEventArgs e);
    public delegate void MovedEventHandler(object sender, MovedEventArgs e);

    public event TouchedEventHandler Touched;
    public event MovedEventHandler Moved;
    public event ReleasedEventHandler Released;

    public float DeadZone { get; set; }
    public float SwipeVelocity { get; set; }
    public float SwipeToleranceTime { get; set; }
    public List<float> Offsets { get; set; }

    private bool validTouch;
    private bool inDeadZone;
    private float startOffset;
    private int startIndex;
    private float deadZoneOffset;
    private float lastApplyTime;
    private float lastSwipeVelocity;
    /// <summary>
    /// Starts so low that no swipe can count until a fast sample sets it.
    /// </summary>
    private float swipeStateActivatedTime = float.MinValue;

    private bool __locked;

    public bool Locked
    {
        get { return __locked; }
        // Locking also voids any touch in progress, so the remaining drag calls for that touch do
        // nothing.
        set { __locked = value; if(__locked) { validTouch = false; } }
    }

    private int __currentIndex;

    public int CurrentIndex
    {
        get { return __currentIndex; }
        set { __currentIndex = GetClampedIndex(value); }
    }

    private float __currentOffset;

    public float CurrentOffset
    {
        get { return __currentOffset; }
        // Setting the offset updates the index, so the index follows the nearest stop during a
        // drag.
        set { __currentOffset = value; CurrentIndex = GetIndexFromOffset(value); }
    }

    public SwipeList()
    {
        Offsets = new List<float>();
    }

    public void StartDrag(float currentTime)
    {
        if(Locked)
        {
            validTouch = false;
            return;
        }

        validTouch = true;

        inDeadZone = true;
        startIndex = CurrentIndex;
        startOffset = CurrentOffset;
        deadZoneOffset = startOffset;
        lastApplyTime = currentTime;
        lastSwipeVelocity = 0.0f;

        if (Touched != null)
        {
            Touched(this, new TouchedEventArgs());
        }
    }

    public void ApplyDrag(float delta, float currentTime)
    {
        if(!validTouch)
        {
            return;
        }
        
        // The speed is units per second for this sample alone.
        float newLastSwipeVelocity = delta / (currentTime - lastApplyTime);
        lastApplyTime = currentTime;
        
        if(Math.Abs(newLastSwipeVelocity) >= SwipeVelocity)
        {
            swipeStateActivatedTime = currentTime;
            
            // Keeps the fastest sample, but a reversed direction replaces it even if slower. The
            // starting 0 has sign 0, so the first fast sample always replaces it.
            if(Math.Abs(newLastSwipeVelocity) > Math.Abs(lastSwipeVelocity) ||
               Math.Sign(newLastSwipeVelocity) != Math.Sign(lastSwipeVelocity))
            {
                lastSwipeVelocity = newLastSwipeVelocity;
            }
        }
        
        if (inDeadZone)
        {
            // Only the delta that crosses the threshold is applied; earlier deltas are absorbed.
            // Example: with DeadZone 0.3 and deltas 0.2 then 0.2, the second makes 0.4, leaves the
            // zone and moves the offset by 0.2.
            deadZoneOffset += delta;

            if (Math.Abs(deadZoneOffset - startOffset) > DeadZone)
            {
                inDeadZone = false;
            }
        }

        if (!inDeadZone)
        {
            CurrentOffset += delta;

            if (Moved != null)
            {
                Moved(this, new MovedEventArgs(delta));
            }
        }
    }

    public void FinishDrag(float currentTime)
    {
        if(!validTouch)
        {
            return;
        }
        
        // A swipe is dropped if the drag never left the dead zone, if the index already changed
        // during the drag, or if the last fast sample is older than SwipeToleranceTime.
        if (inDeadZone || CurrentIndex != startIndex || currentTime - swipeStateActivatedTime > SwipeToleranceTime)
        {
            lastSwipeVelocity = 0.0f;
        }
        
        if(lastSwipeVelocity != 0.0f)
        {
            // Clamped by the setter, so a swipe past the last stop stays on it.
            CurrentIndex = CurrentIndex + Math.Sign(lastSwipeVelocity);
        }
        
        Release();
    }

    /// <summary>
    /// A value of -1 means use the current index or the last swipe velocity, so neither can be
    /// passed explicitly as -1.
    /// </summary>
    public void Release(int currentIndex = -1, float velocity = -1f)
    {
        currentIndex = (currentIndex == -1) ? CurrentIndex : currentIndex;
        velocity = (velocity == -1f) ? lastSwipeVelocity : velocity;

        if (Released != null)
        {
            Released(this, new ReleasedEventArgs(currentIndex, velocity));
        }
    }

    /// <summary>
    /// Picks the nearest stop, assuming ascending offsets. Example with stops 0, 10 and 20: offset
    /// 4 is under midpoint 5 and gives 0; 7 gives 1; 16 passes midpoint 15 and gives 2. Offset 25
    /// falls to the end return and gives 2, and an empty list gives 0.
    /// </summary>
    public int GetIndexFromOffset(float offset)
    {
        for(int i = 1; i < Offsets.Count; ++i)
        {
            float midpoint = (Offsets[i-1] + Offsets[i]) / 2;

            if(offset <= midpoint)
            {
                return i-1;
            }

            if(offset <= Offsets[i])
            {
                return i;
            }
        }

        return Math.Max(0, Offsets.Count-1);
    }

    /// <summary>
    /// Needs at least one offset: with none, the clamp gives 0 and the list indexer throws.
    /// </summary>
    public float GetOffsetFromIndex(int index)
    {
        return Offsets[GetClampedIndex(index)];
    }

    /// <summary>
    /// An empty list clamps every index to 0.
    /// </summary>
    private int GetClampedIndex(int index)
    {
        return Math.Max(Math.Min(index, Offsets.Count-1), 0);
    }
}
