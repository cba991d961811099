/*
 * Loads the friend list into a store keyed by uid, fetching incoming requests first when requests
 * are on, then ranks it by score for the leaderboard. Populate subscribes a callback and starts a
 * fetch; GotRequests chains into GotFriends, which merges the results, pushes the player's score
 * if it is behind, sorts, and fires InitializationComplete. Views then pull slices by rank or by
 * interaction count, and each lookup recomputes whether a request can be sent under the cooldown.
 * SendRequest and CollectRequest record interactions in memory, and these drive both the cooldown
 * and the top-buddy order.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FriendListManager : MonoBehaviour
{
	private const string TIMESTAMP_KEY = "lastSend";
	private const string COUNT_KEY = "count";
	
	public SocialNetworkingManager socialNetwork;
	public int SendCooldownHours;
	public bool UseRequests;
	public int RequestValue;
    public string COIN_MESSAGE = "Here is an extra 100 coins for the slots!";
	public System.Action InitializationComplete;
	
	private CoinPurse coinPurse;
	/// <summary>
	/// Rank of the logged-in user in sortedUIDs; keeps its old value when the logged-in user has no
	/// entry.
	/// </summary>
	private int _playerIndex = 0;
	/// <summary>
	/// Uids ordered highest score first, rebuilt on each GotFriends; GetFriendRange and
	/// GetPlayerIndex index into it.
	/// </summary>
	private List<string> sortedUIDs = new List<string>();
	private Dictionary<string, FriendData> rawFriendsList = new Dictionary<string, FriendData>();
	/// <summary>
	/// Static, so the request list outlives this component; every GotRequests call refills it.
	/// </summary>
	private static List<FriendData> requests = new List<FriendData>();
	/// <summary>
	/// Per uid, the last send time in seconds and an interaction count; held only in this
	/// component, so it starts empty for each new one.
	/// </summary>
	private Dictionary<string, Dictionary<string, long>> requestInteractionData = new Dictionary<string, Dictionary<string, long>>();
	
	void Start()
	{
		coinPurse = PlayerSingleton.Instance.GetComponent<CoinPurse>();
	}
	
	/// <summary>
	/// Each fetch callback unsubscribes itself when it runs, so a call gets one result per
	/// Populate. With requests on, friends are fetched only after the requests arrive.
	/// </summary>
	public void Populate()
	{
		if(UseRequests)
		{
			socialNetwork.GetRequestCallback += GotRequests;
			socialNetwork.GetRequests();
		}
		else
		{
			socialNetwork.GetFriendsCallback += GotFriends;
			socialNetwork.GetFriends();
		}
	}
	
	private void GotRequests(List<RequestData> requestResult)
	{
		socialNetwork.GetRequestCallback -= GotRequests;
		// The last senders' requests may have been accepted since, so only the current ones stay.
		foreach(FriendData f in requests)
		{
			f.RequestData = null;
		}
		requests.Clear();
		
		foreach(RequestData req in requestResult)
		{
			// A sender not yet known gets a placeholder built from the request's id and name,
			// which GotFriends later updates if the sender is also a friend.
			if(!rawFriendsList.ContainsKey(req.fromId))
			{
				rawFriendsList.Add(req.fromId, new FriendData(req.fromId, req.fromName, 0, string.Empty, 0));
			}
			
			FriendData f = rawFriendsList[req.fromId];
			f.RequestData = req;
			// Marks the picture as already requested so GetFriendDataForRange does not ask for it
			// again.
			f.RequestingPicUrl = true;
			requests.Add(f);
		}
		
		if(requests.Count > 0)
		{
			socialNetwork.GetPicturesCallback += OnGetPictures;
			socialNetwork.GetPictures(requests);
		}
		
		// finish loading the friends list.
		socialNetwork.GetFriendsCallback += GotFriends;
		// Runs whether or not pictures were requested, so initialization completes once friends
		// arrive, not once pictures do.
		socialNetwork.GetFriends();
	}
	
	private void GotFriends(List<FriendData> friends)
	{
		socialNetwork.GetFriendsCallback -= GotFriends;
		
		foreach(FriendData f in friends)
		{
			// Add any new friends we've received, and get everyone else caught up on scores and the like.
			if(!rawFriendsList.ContainsKey(f.Uid))
			{
				rawFriendsList.Add(f.Uid, f);
			}
			else
			{
				rawFriendsList[f.Uid].UpdateProperties(f);
			}
		}
		
		FriendData playerData = GetFriendDataForId(socialNetwork.GetLoggedInUser());
		int totalLevels = PlayerSingleton.Instance.GetComponent<PlayerProgression>().GetTotalNumCompletedLevels();
		
		// Pushes the player's completed-level count when it exceeds the listed score, and updates
		// the local copy so the ranking below uses it.
		if(playerData != null && playerData.Score < totalLevels)
		{
			socialNetwork.SendScore(totalLevels);
			playerData.Score = totalLevels;
		}
		
		// OrderBy then Reverse gives highest score first; friends with equal scores come out in
		// reverse of their enumeration order.
		sortedUIDs = rawFriendsList.OrderBy(kvp => kvp.Value.Score).Reverse().Select(data => data.Value.Uid).ToList();
		_playerIndex = playerData != null ? sortedUIDs.IndexOf(playerData.Uid) : _playerIndex;
		
		ReportInitializationComplete();
	}
	
	private void ReportInitializationComplete()
	{
		if(InitializationComplete != null)
		{
			InitializationComplete();
		}
	}
	
	private static int ScoreSort(FriendData a, FriendData b)
	{
		return b.Score.CompareTo(a.Score);
	}
	
	/// <summary>
	/// Returns the shared static list itself, so the next GotRequests clears what callers hold.
	/// </summary>
	public List<FriendData> GetRequests()
	{
		return requests;
	}
	
	public List<FriendData> GetTopBuddyRange(int range)
	{
		List<FriendData> buddies = new List<FriendData>();
		
		if(requestInteractionData.Count > 0)
		{
			// The friends with the most interactions come first.
			List<string> topIds = requestInteractionData.OrderByDescending(kvp => kvp.Value[COUNT_KEY]).Select(kvp => kvp.Key).Take(range).ToList();
			// Ids missing from the friend store are dropped by GetFriendDataForRange, so fewer
			// than range friends may come back; with no recorded interactions the list is empty.
			buddies = GetFriendDataForRange(topIds);
		}
		
		return buddies;
	}
	
	public int GetPlayerIndex()
	{
		return _playerIndex;
	}
	
	/// <summary>
	/// Returns null when startIndex is at or past the end; otherwise up to range friends by rank.
	/// For example, 10 ranked uids with start 8 and range 5 give ranks 8 and 9 only.
	/// </summary>
	public List<FriendData> GetFriendRange(int startIndex, int range)
	{
		List<FriendData> friendDataList = null;
		
		// Make sure the start index is valid.
		if(startIndex < sortedUIDs.Count)
		{
			// Get the min of the requested range and the leftovers
			range = Mathf.Min(range, sortedUIDs.Count - startIndex);
			friendDataList = GetFriendDataForRange(sortedUIDs.GetRange(startIndex, range));
		}
		
		return friendDataList;
	}
	
	private void OnGetPictures(List<FriendData> friends)
	{
		socialNetwork.GetPicturesCallback -= OnGetPictures;
		
		foreach(FriendData friend in friends)
		{
			if(rawFriendsList.ContainsKey(friend.Uid))
			{
				// Results for uids that are not stored are ignored.
				rawFriendsList[friend.Uid].SetPicUrl(friend.PicUrl, true);
			}
		}
	}
	
	/// <summary>
	/// Returns null for unknown uids. It also refreshes CanSend on the stored object on every
	/// lookup, so callers see the cooldown as of this call.
	/// </summary>
	public FriendData GetFriendDataForId(string uid)
	{
		FriendData friendData = null;
		
		if(rawFriendsList.ContainsKey(uid))
		{
			friendData = rawFriendsList[uid];

			bool canSend = true;
			
			if(requestInteractionData.ContainsKey(friendData.Uid))
			{
				long lastInteraction = requestInteractionData[friendData.Uid][TIMESTAMP_KEY];
				// Whole seconds since the Unix epoch, read from the local clock; SendRequest
				// stores the same measure.
				TimeSpan currentTimeStamp = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0);
				long timeDiff = (long)(currentTimeStamp.TotalSeconds) - lastInteraction;
				
				// The cooldown is SendCooldownHours, compared in seconds.
				if(timeDiff <= 3600 * SendCooldownHours)
				{
					// With SendCooldownHours 24 the window is 86400 seconds; a send 3600 seconds
					// ago gives 3600 <= 86400, so sending is blocked.
					canSend = false;
				}
			}

			bool isNotMyself = friendData.Uid != SocialNetworkSingleton.Instance.GetComponent<SocialNetworkingManager>().GetLoggedInUser();
			
			// CanSend ends true only when the cooldown has passed, the uid is not the logged-in
			// user's, and UseRequests is on.
			canSend &= isNotMyself && canSend && UseRequests;
			friendData.CanSend = canSend;
		}
		
		return friendData;
	}
	
	/// <summary>
	/// Keeps the order of uids and skips unknown ones. It makes one batched picture fetch for
	/// entries that have no url and no fetch pending.
	/// </summary>
	public List<FriendData> GetFriendDataForRange(List<string> uids)
	{
		List<FriendData> friendDataList = new List<FriendData>();
		List<FriendData> requestingPics = new List<FriendData>();
		
		foreach(string uid in uids)
		{
			// Get the FriendData.
			FriendData data = GetFriendDataForId(uid);
			
			// This should never be null, but check anyway.
			if(data != null)
			{
				// If it doesn't have a pic url and one wasn't previously requested somehow, request one.
				if(data.PicUrl == string.Empty && !data.RequestingPicUrl)
				{
					requestingPics.Add(data);
				}
				
				friendDataList.Add(data);
			}
		}
		
		
		if(requestingPics.Count > 0)
		{
			socialNetwork.GetPicturesCallback += OnGetPictures;
			socialNetwork.GetPictures(requestingPics);
		}
		
		return friendDataList;
	}
	
	/// <summary>
	/// Stamps the send time before counting the interaction and clears CanSend at once, so the
	/// cooldown applies from now until GetFriendDataForId sees the window pass.
	/// </summary>
	public void SendRequest(FriendData friend)
	{
		TimeSpan currentTimeStamp = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0);
		long currentSeconds = (long)(currentTimeStamp.TotalSeconds);
		
		if(!requestInteractionData.ContainsKey(friend.Uid))
		{
			requestInteractionData.Add(friend.Uid, new Dictionary<string, long>{ { COUNT_KEY, 0 }, { TIMESTAMP_KEY, 0 } });
		}

		requestInteractionData[friend.Uid][TIMESTAMP_KEY] = currentSeconds;
		recordSocialInteraction(friend.Uid);
		friend.CanSend = false;
		
		SocialNetworkAppRequest request = new SocialNetworkAppRequest
		(
			COIN_MESSAGE,
			new string[] { friend.Uid }
		);
		
		socialNetwork.SendRequest(request);
	}
	
	/// <summary>
	/// Expects friend.RequestData to be set, as it is for entries from GetRequests. Credits
	/// RequestValue coins once per call, whatever the number of request ids, then deletes all of
	/// them.
	/// </summary>
	public void CollectRequest(FriendData friend)
	{
		recordSocialInteraction(friend.Uid);
		coinPurse.ModifyModelCoins(RequestValue, false);
		socialNetwork.DeleteRequests(friend.RequestData.reqIds);
		friend.RequestData = null;
	}
	
	/// <summary>
	/// Creates a zeroed entry for a new uid. Only the count changes here, so collecting does not
	/// start the send cooldown.
	/// </summary>
	private void recordSocialInteraction(string uid)
	{
		if(!requestInteractionData.ContainsKey(uid))
		{
			requestInteractionData.Add(uid, new Dictionary<string, long>{ { COUNT_KEY, 0 }, { TIMESTAMP_KEY, 0 } });
		}

		requestInteractionData[uid][COUNT_KEY]++;
	}
}
