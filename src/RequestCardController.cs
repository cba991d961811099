/*
 * Summarises all pending requests on one card: sender pictures, the coin total, and an accept
 * action. InitializeSenders fills the card and collects every request id. AcceptRequests deletes
 * them all, credits the total, and plays a start clip then an end clip that swaps the accept
 * portion for the respond portion. SetPicture fills in pictures that arrive after setup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RequestCardController : MonoBehaviour
{
	public GameObject AcceptPane;
	public GameObject NoRequestsPane;
	public GameObject AcceptPortion;
    public GameObject RespondPortion;
	public GameObject[] pictures;
	public TextMesh CoinsText;
	public int CoinsPerReq;
	public AnimationClip AcceptAnimationStart;
	public AnimationClip AcceptAnimationEnd;

    public string RESPOND_MESSAGE = "Thanks for the coins! Try an extra 100 from me!";
	/// <summary>
	/// Maps a sender uid to its picture object so late-loading pictures find their slot; senders
	/// beyond pictures.Length get none.
	/// </summary>
	private Dictionary<string, GameObject> pictureMapping;	

	private List<string> reqIds;
	private string[] uids;
	private int totalCoins;
	
	public void InitializeSenders(List<FriendData> senders, List<RequestData> requests)
	{
        RespondPortion.SetActive(false);
		bool hasFriends = senders.Count > 0;
		AcceptPane.SetActive(hasFriends);
		AcceptPortion.SetActive(hasFriends);
		NoRequestsPane.SetActive(!hasFriends);

		int friendCount = senders.Count;
		
		if(friendCount > 0)
		{
			pictureMapping = new Dictionary<string, GameObject>();

			int pictureCounter = 0;

			// Pictures beyond the sender count are hidden; a sender without a texture yet keeps
			// the object's current texture.
			for(int j = pictures.Length, i = 0; i < j; ++i)
			{
				if(i < friendCount)
				{
					FriendData f = senders[i];
					
					if(f.Picture != null)
					{
						pictures[i].renderer.material.mainTexture = f.Picture;
					}

					pictureMapping.Add(f.Uid, pictures[pictureCounter]);
					pictureCounter++;
				}
				else
				{
					pictures[i].SetActive(false);
				}
			}
		}
		
		reqIds = new List<string>();
		totalCoins = 0;
		int k = requests.Count;
		uids = new string[k];
		
		
		// For example, two requests holding 3 and 1 ids with CoinsPerReq 100 total 400.
		for(int i = 0; i < k; ++i)
		{
			RequestData req = requests[i];
			// Each request id is worth CoinsPerReq.
			totalCoins += req.numReqs() * CoinsPerReq;
			reqIds.AddRange(req.reqIds);
			uids[i] = req.fromId;
		}
		
		// n0 formats with group separators and no decimals, as 1,200 in an English culture.
		CoinsText.text = totalCoins.ToString("n0");
	}
	
	/// <summary>
	/// Needs InitializeSenders to have run with at least one sender, since that call creates the
	/// map.
	/// </summary>
	public void SetPicture(FriendData friend)
	{
		if(pictureMapping.ContainsKey(friend.Uid))
		{
			pictureMapping[friend.Uid].SetActive(true);
			pictureMapping[friend.Uid].renderer.material.mainTexture = friend.Picture;
		}
	}
	
	private void AcceptRequests()
	{
		SocialNetworkSingleton.Instance.GetComponent<SocialNetworkingManager>().DeleteRequests(reqIds);
		PlayerSingleton.Instance.GetComponent<CoinPurse>().ModifyModelCoins(totalCoins, false);


        // Do Celebration
        StartCoroutine(acceptCelebration());
	}

    private IEnumerator acceptCelebration()
    {
        animation.Play(AcceptAnimationStart.name);
        yield return StartCoroutine(CustomYields.WaitForAnimation(animation));

        AcceptPortion.SetActive(false);
        RespondPortion.SetActive(true);
        animation.Play(AcceptAnimationEnd.name);
    }
}
