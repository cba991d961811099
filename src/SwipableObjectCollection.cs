/*
 * Moves this transform horizontally to follow a SwipeList. Drag deltas shift it live, and on
 * release a coroutine eases it to the selected card's x. Subclasses call InitializeSwipeList, then
 * AddToSwipeList for each card, so the list's offsets mirror the cards' x distances from this
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base class for a collection of Unity game objects that can be swiped horizontally. This class handles positioning
/// (i.e. animating it) and event handling.
/// </summary>
public class SwipableObjectCollection : MonoBehaviour
{
    public delegate void CardSwitchedDelegate(DeckConfigVO oldDeck, DeckConfigVO newDeck);

    public CardSwitchedDelegate Switched { get; set; }

    public float DistanceBetweenCards = 10.0f;
    public float SwitchTime = 0.3f;
    public AnimationCurve SwitchEase;

    protected SwipeList _swipeList = new SwipeList();
    protected List<GameObject> _objects = new List<GameObject>();

    private bool _initialized;
    private int _currentIndex;
    private Vector3 _origin;
    private bool _screenHasFocus;


    void Start()
    {
        _swipeList.CurrentOffset = 0.0f;

        // Register events
        _swipeList.Touched += OnTouched;
        _swipeList.Moved += OnMoved;
        _swipeList.Released += OnReleased;
    }

    /// <summary>
    /// The origin is captured only on the first call, so later calls keep the first rest position;
    /// focus is set on every call.
    /// </summary>
    protected void InitializeSwipeList()
    {
        if (!_initialized)
        {
            _initialized = true;
            _origin = transform.position;
            _swipeList.CurrentOffset = 0.0f;
        }

        _screenHasFocus = true;
    }

    protected void AddToSwipeList(Transform obj)
    {
        // GetIndexFromOffset reads offsets as ascending, so cards are added from left to right.
        _swipeList.Offsets.Add(obj.position.x - transform.position.x);
    }

    protected virtual void OnTouched(object sender, SwipeList.TouchedEventArgs e)
    {
        // Stops an in-flight settle so the finger takes over. The string form matches how the
        // coroutine was started.
        StopCoroutine("MoveTowardsItem");
    }

    protected virtual void OnMoved(object sender, SwipeList.MovedEventArgs e)
    {
        // Update position of card panel.
        transform.position -= new Vector3(e.Delta, 0.0f, 0.0f);
    }

    protected virtual void OnReleased(object sender, SwipeList.ReleasedEventArgs e)
    {
        _currentIndex = e.NewIndex;
        // Passes the absolute speed, because MoveTowardsItem uses only its magnitude to compute
        // the duration.
        StartCoroutine("MoveTowardsItem", Mathf.Abs(e.Velocity));
    }

    protected IEnumerator MoveTowardsItem(float velocity)
    {
        Vector3 startPosition = transform.position;
        Vector3 endPosition = new Vector3(GetXForIndex(_currentIndex), _origin.y, _origin.z);

        if (startPosition == endPosition)
        {
            yield break;
        }
        
        float seconds = 0.0f;
        float totalTime = SwitchTime;

        // A release speed sets the duration as distance over speed; for example, 10 units at 20
        // per second takes 0.5 s. A zero speed falls back to SwitchTime.
        if(velocity != 0.0f)
        {
            totalTime = Vector3.Distance(startPosition, endPosition) / velocity;
        }
        
        while (seconds < totalTime)
        {
            float t = SwitchEase.Evaluate(seconds / totalTime);
            Vector3 newPosition = Vector3.Lerp(startPosition, endPosition, t);
            // The offset grows as the panel moves left of its origin, which is the same sign
            // OnMoved uses, so CurrentIndex stays in step with the motion.
            _swipeList.CurrentOffset = _origin.x - newPosition.x;
            transform.position = newPosition;
            yield return 0;
            seconds += Time.deltaTime;
        }

        // Snaps exactly to the end, since the loop can exit before the curve reaches 1.
        transform.position = Vector3.Lerp(startPosition, endPosition, 1);
        _swipeList.CurrentOffset = _origin.x - transform.position.x;
    }

    /// <summary>
    /// Example: origin x 0, DistanceBetweenCards 10 and index 2 give x -20.
    /// </summary>
    protected float GetXForIndex(int index)
    {
        return _origin.x - (index * DistanceBetweenCards);
    }

    protected bool CanInteract()
    {
        return _screenHasFocus && !_swipeList.Locked;
    }
}
