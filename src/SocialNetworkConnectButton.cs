/*
 * Toggles between logged-in and logged-out views, logs the player in or out on Connect, and
 * refreshes the view when the network answers.
 */
using System;
using UnityEngine;

public class SocialNetworkConnectButton : MonoBehaviour
{
	public GameObject LoggedInState;
	public GameObject LoggedOutState;
	
	private SocialNetworkingManager _socialNetwork;
	
	private void OnEnable()
	{
		if(_socialNetwork == null)
		{
			_socialNetwork = SocialNetworkSingleton.Instance.GetComponent<SocialNetworkingManager>();
		}
		
		setActiveState();
	}
	
	private void setActiveState()
	{
		LoggedInState.SetActive(_socialNetwork.isLoggedIn());
		LoggedOutState.SetActive(!_socialNetwork.isLoggedIn());
	}
	
	private void Connect()
	{
		bool isLoggedIn = _socialNetwork.isLoggedIn();
		Stats.Count(CommonTaxonomy.SETTINGS_UI, "facebook_connect_toggle_clicked", isLoggedIn ? "logout_clicked" : "login_clicked");
		
		if (isLoggedIn)
		{
			_socialNetwork.LogoutCallback += OnStatusChange;
			_socialNetwork.Logout();
		}
		else
		{
			_socialNetwork.LoginCallback += OnStatusChange;
			_socialNetwork.Login();
		}
	}
	
	/// <summary>
	/// Only one callback was added, but both are removed so no handler lingers; a null response
	/// counts as success.
	/// </summary>
	private void OnStatusChange(SocialNetworkResponse response)
	{
		_socialNetwork.LoginCallback -= OnStatusChange;
		_socialNetwork.LogoutCallback -= OnStatusChange;
		
		if(response == null || !response.error)
		{
			setActiveState();
		}
	}
}
