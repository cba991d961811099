/*
 * Shows the ranked friend list as a vertical column of pooled slot objects inside a container that
 * the player swipes. InitializeCards shows the spinner and populates the friend list when a
 * refresh is due; FriendsListPopulated then loads a window of ranks around the player, and
 * AddCards lays out the slots. Touch events stop any motion and drag the container; on release it
 * either snaps to one of the two swipe-list offsets or drifts. Each motion step keeps the swipe
 * list's CurrentOffset equal to the container's height above its original position.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class LeaderboardList : MonoBehaviour 
{
	public GameObject SpinnerPane;
	public GameObject LeaderboardPane;
	public GameObject FriendSlotPrefab;
	public GameObject FriendSlotContainer;
	public int NumPreloadedFriends;
	public SwipeListBox TouchBox;
	public float VelocityDampening = 1.0f;
	public float SwitchTime;
	public AnimationCurve SwitchEase;
	public float DistanceBetweenSlots;
	public float InitialSlotOffset;
	public float BottomGutter;
	public int NumCardsPerPage;

	private FriendListManager _friendList;
	private int _currentIndex;
	private int _friendsListStartIndex;
	private int _playerIndex = 0;
	private bool _initialized = false;
	/// <summary>
	/// Set on first use and whenever completed levels rise; the next InitializeCards then
	/// repopulates.
	/// </summary>
	private bool _shouldRefresh = false;
	/// <summary>
	/// The container's local position at first initialization; all offsets are measured from its y.
	/// </summary>
	private Vector3 _origin;
	private SwipeList _swipeList = new SwipeList();
	private List<GameObject> _objects = new List<GameObject>();
	/// <summary>
	/// Slot objects released by ResetSlots, which AddCards reuses before making any new instance.
	/// </summary>
	private List<GameObject> _pool = new List<GameObject>();
	
	public bool Active
	{
		get
		{
			return _initialized;
		}
	}
	
	public void InitializeCards()
	{
		// Hook every dude up to yon list and synchronize their offsets.
		if(!_initialized)
		{
			_playerIndex = 0;
			_origin = FriendSlotContainer.transform.localPosition;
			_swipeList.CurrentOffset = 0.0f;
			_shouldRefresh = true;
			_friendList = SocialNetworkSingleton.Get<FriendListManager>();
		}
		
		// The spinner stays up until FriendsListPopulated runs; without a refresh the existing
		// slots are shown as they are.
		SpinnerPane.SetActive(_shouldRefresh);
		LeaderboardPane.SetActive(!_shouldRefresh);
		
		
		if(_shouldRefresh)
		{
			ResetSlots();
			_friendList.InitializationComplete += FriendsListPopulated;
			_friendList.Populate();
		}
	}
	
	private void ResetSlots()
	{
		// Walks backwards so RemoveAt does not shift the entries still to visit.
		for(int i = _objects.Count - 1; i >= 0; --i)
		{
			GameObject dude = _objects[i];
			_objects.RemoveAt(i);
			dude.GetComponent<FriendSlotController>().Reset();
			_pool.Add(dude);
		}
	}
	
	/// <summary>
	/// Centres the first window on the player: with NumPreloadedFriends 10, player index 7 starts
	/// at 2 and index 3 starts at 0. A null range from GetFriendRange leaves no cards.
	/// </summary>
	public void FriendsListPopulated()
	{
		// Remove the init callback
		_friendList.InitializationComplete -= FriendsListPopulated;
		
		// Check and see where the player is.
		_playerIndex = _friendList.GetPlayerIndex();
		
		// Determine the starting point for this group of friends.
		_friendsListStartIndex = Mathf.Max(_playerIndex - NumPreloadedFriends / 2, 0);
		
		// Get  the group of friends that was decided upon.
		List<FriendData> friendsFirstSet = _friendList.GetFriendRange(_friendsListStartIndex, NumPreloadedFriends);
		
		// Add some cards
		if(friendsFirstSet != null)
		{
			AddCards(friendsFirstSet);
		}
		
		// Add listeners.
		PlayerSingleton.Instance.GetComponent<PlayerProgression>().NumCompletedLevelsUpdated -= OnCompletedLevelsUpdated;
		// Removing before adding keeps a single subscription however many times the list is
		// populated.
		PlayerSingleton.Instance.GetComponent<PlayerProgression>().NumCompletedLevelsUpdated += OnCompletedLevelsUpdated;
		
		_initialized = true;
		LeaderboardPane.SetActive(true);
		SpinnerPane.SetActive(false);
	}
	
	private void OnCompletedLevelsUpdated(string deckName, int newValue, int oldValue)
	{
		// Only a rise marks the board stale; the rebuild waits for the next InitializeCards.
		if(newValue > oldValue)
		{
			_shouldRefresh = true;
		}
	}
	
	private void AddCards(List<FriendData> friends)
	{
		int count = friends.Count;
		_swipeList.Offsets.Clear();
		_swipeList.Offsets.Add(0.0f);
		// The bottom scroll limit. For example, 12 cards with 5 per page, spacing 2, initial
		// offset 1 and gutter 0.5 gives -(7*2+1)+0.5 = -14.5. Each refresh sets both offsets anew.
		_swipeList.Offsets.Add(-1 * ((Mathf.Max(count - NumCardsPerPage, 0)) * DistanceBetweenSlots + InitialSlotOffset) + BottomGutter);
		
		for(int i = 0; i < count; ++i)
		{
			// Slot i sits i spacings plus the initial offset above the container, in world space;
			// pooled instances keep their parent.
			float offset = i * DistanceBetweenSlots + InitialSlotOffset;
			Vector3 offsettedPosition = new Vector3(FriendSlotContainer.transform.position.x, FriendSlotContainer.transform.position.y + offset, FriendSlotContainer.transform.position.z);
			GameObject instance;
			
			if(_pool.Count > 0)
			{
				instance = _pool[_pool.Count - 1];
				_pool.RemoveAt(_pool.Count - 1);
				instance.transform.position = offsettedPosition;
			}
			else
			{
				instance = Instantiate(FriendSlotPrefab, offsettedPosition, Quaternion.identity) as GameObject;
				instance.transform.parent = FriendSlotContainer.transform;
			}
			
			_objects.Add(instance);
			FriendSlotController controller = instance.GetComponent<FriendSlotController>();
			controller.InitializeFriendData(friends[i]);
			// Ranks are 1-based: with start index 2, the first card is rank 3.
			controller.SetRank(_friendsListStartIndex + 1 + i);
			
			// Pooled slots had their highlight cleared in ResetSlots, so only the player's slot
			// lights up.
			if(_friendsListStartIndex + i == _playerIndex)
			{
				controller.ToggleHighlight(true);
			}
		}
		
		// Every rebuild returns to offset 0. Unity cannot start a coroutine on an inactive object,
		// so an inactive board is placed there directly below.
		_currentIndex = 0;
		
		// Smoothly tween that bad boy.
		if(gameObject.activeInHierarchy)
		{
			StartCoroutine("MoveTowardsItem", 0);
		}
		else
		{
			Vector3 position = FriendSlotContainer.transform.localPosition;
			position.y = GetYForIndex(_currentIndex);
			FriendSlotContainer.transform.localPosition = position;
			_swipeList.CurrentOffset = (FriendSlotContainer.transform.localPosition.y - _origin.y);
		}
		
		_shouldRefresh = false;
	}

	/// <summary>
	/// Wires the touch box to this list's swipe events, which drive all dragging and snapping.
	/// </summary>
	void Start()
	{
		_swipeList.CurrentOffset = 0.0f;
		_swipeList.Touched += OnTouched;
		_swipeList.Moved += OnMoved;
		_swipeList.Released += OnReleased;
		TouchBox.SwipeList = _swipeList;
	}

	protected virtual void OnTouched(object sender, SwipeList.TouchedEventArgs e)
	{
		// Stops both motions so a touch takes over the container at once.
		StopCoroutine("MoveTowardsItem");
		StopCoroutine("Drift");
	}

	protected virtual void OnMoved(object sender, SwipeList.MovedEventArgs e)
	{
		// We must have at least one touch in order to decipher a delta, so we're good to go.
		Vector3 position = FriendSlotContainer.transform.localPosition;
		position.y += e.Delta;
		FriendSlotContainer.transform.localPosition = position;
	}
	
	protected virtual void OnReleased(object sender, SwipeList.ReleasedEventArgs e)
	{
		// A release beyond the offset of index 0 or of index 1 snaps back to that index at the
		// release speed; any other release drifts.
		if(_swipeList.CurrentOffset < _swipeList.GetOffsetFromIndex(0))
		{
			_currentIndex = 0;
			StartCoroutine("MoveTowardsItem", Mathf.Abs(e.Velocity));
		}
		else if(_swipeList.CurrentOffset > _swipeList.GetOffsetFromIndex(1))
		{
			_currentIndex = 1;
			StartCoroutine("MoveTowardsItem", Mathf.Abs(e.Velocity));
		}
		else
		{
			StartCoroutine("Drift", e.Velocity);
		}
	}

	/// <summary>
	/// A velocity of zero uses SwitchTime; otherwise the duration is distance over speed, so 6
	/// units at 3 per second take 2 seconds. Returns at once when the container is already in
	/// place.
	/// </summary>
	protected IEnumerator MoveTowardsItem(float velocity)
	{
		Vector3 startPosition = FriendSlotContainer.transform.localPosition;
		Vector3 endPosition = FriendSlotContainer.transform.localPosition;
		endPosition.y = GetYForIndex(_currentIndex);

		if(startPosition == endPosition)
		{
			yield break;
		}
		
		float seconds = 0;
		float totalTime = SwitchTime;
		
		if(velocity != 0)
		{
			totalTime = Vector3.Distance(startPosition, endPosition) / velocity;
		}

		while(seconds < totalTime)
		{
			float t = SwitchEase.Evaluate(seconds / totalTime);
			Vector3 newPosition = Vector3.Lerp(startPosition, endPosition, t);
			_swipeList.CurrentOffset = (newPosition.y - _origin.y);
			FriendSlotContainer.transform.localPosition = newPosition;

			yield return 0;

			seconds += Time.deltaTime;
		}
		
		// Lands exactly on the end even if the last frame's t fell short or the curve does not end
		// at 1.
		FriendSlotContainer.transform.localPosition = Vector3.Lerp(startPosition, endPosition, 1.0f);
		_swipeList.CurrentOffset = (FriendSlotContainer.transform.localPosition.y - _origin.y);
	}

	/// <summary>
	/// Slows the container by VelocityDampening units per second each second, signed against the
	/// motion. It stops when the speed drops to 0.001 or below, the sign flips, or a bound is hit.
	/// For example, velocity 2, dampening 1 and 0.5 s frames give 1.5, 1.0, 0.5, then 0, and the
	/// loop stops.
	/// </summary>
	private IEnumerator Drift(float velocity)
	{
		float dampening = velocity > 0 ? VelocityDampening : -1 * VelocityDampening;
		float lastVelocity = velocity;

		while(Mathf.Abs(velocity) > 0.001f && velocity/lastVelocity > 0)
		{
			yield return 0;
			lastVelocity = velocity;
			velocity -= dampening * Time.deltaTime;
			// Change the velocity by the dampening factor over time, and add it to the current velocity until it reaches zero
			float newY = FriendSlotContainer.transform.localPosition.y + velocity * Time.deltaTime;
			
			float topBoundary = GetYForIndex(0);
			float bottomBoundary = GetYForIndex(1);
			
			// Clamps to the two offset positions and zeroes velocity, which ends the loop on its
			// next check.
			if(newY < topBoundary)
			{
				newY = topBoundary;
				velocity = 0;
			}
			else if(newY > bottomBoundary)
			{
				newY = bottomBoundary;
				velocity = 0;
			}
			
			GameObjectUtils.SetY(FriendSlotContainer.transform, newY, true);
			_swipeList.CurrentOffset = (FriendSlotContainer.transform.localPosition.y - _origin.y);
		}
	}

	/// <summary>
	/// Converts a swipe-list index into a local y by adding its offset to the origin.
	/// </summary>
	protected float GetYForIndex(int index)
	{
		return _origin.y + _swipeList.GetOffsetFromIndex(index);
	}
	
	public void Recenter()
	{
		// Does nothing before the first population, when there is no layout to return to.
		if(_initialized)
		{
			_currentIndex = 0;
			StartCoroutine("MoveTowardsItem", 0);
		}
	}
}
