/*
 * Fills one leaderboard slot from a FriendData and keeps its request and collect buttons in step
 * with it. The CurrentFriend setter moves the socialUpdated subscription to the new friend, and a
 * picture that is not yet loaded arrives later through pictureUpdated. The button handlers hide
 * their button, then pass the friend to the FriendListManager on SocialNetworkSingleton.
 */
using System;
using UnityEngine;

public class FriendSlotController : MonoBehaviour 
{
	public GameObject FriendDataSlot;
	public TextMesh FirstName;
	public TextMesh LastName;
	public TextMesh Score;
	public TextMesh Rank;
	public GameObject RequestButton;
	public GameObject CollectButton;
	public GameObject SlotHighlight;
	public MeshRenderer Picture;
	
	private FriendData friend;
	
	public void InitializeFriendData(FriendData data)
	{
		// A name of first, middle and last words shows the first and last words; a one-word name
		// shows in both fields.
		string[] names = data.Name.Split(new char[]{' '});
		FirstName.text = names[0];
		LastName.text = names[names.Length - 1];
		Score.text = data.Score.ToString();
		CurrentFriend = data;
		SetRequestButtonState();
		gameObject.SetActive(true);
		
		if(data.Picture != null)
		{
			SetPicture(data);
		}
		else
		{
			data.pictureUpdated += SetPicture;
		}
	}
	
	public void Reset()
	{
		ToggleHighlight(false);
		gameObject.SetActive(false);
	}
	
	public void ToggleHighlight(bool highlightOn)
	{
		SlotHighlight.SetActive(highlightOn);
	}
	
	public void SetRank(int rank)
	{
		Rank.text = rank.ToString();
	}
	
	public FriendData CurrentFriend
	{
		get
		{
			return friend;
		}
		set
		{
			if(friend != null)
			{
				friend.socialUpdated -= updateSocialOptions;
			}
			
			friend = value;
			friend.socialUpdated += updateSocialOptions;
		}
	}
	
	private void SetPicture(FriendData newFriend)
	{
		// Make sure the friend hasn't been zoomed past us.
		newFriend.pictureUpdated -= SetPicture;

		// Slots are pooled, so the event may come for a friend this slot no longer shows; only a
		// matching uid sets the texture.
		if(friend.Uid == newFriend.Uid)
		{
			Picture.renderer.material.mainTexture = newFriend.Picture;
		}
	}
	
	private void updateSocialOptions(FriendData updatedFriend)
	{
		SetRequestButtonState();
	}
	
	private void SetRequestButtonState()
	{
		CollectButton.SetActive(friend.RequestData != null);
		RequestButton.SetActive(friend.RequestData == null && friend.CanSend);
	}
	
	private void SendRequest()
	{
		RequestButton.SetActive(false);
		SocialNetworkSingleton.Instance.GetComponent<FriendListManager>().SendRequest(friend);
	}
	
	private void CollectRequest()
	{
		CollectButton.SetActive(false);
		SocialNetworkSingleton.Instance.GetComponent<FriendListManager>().CollectRequest(friend);
	}
}
