/*
 * Forwards each call to the SocialNetworkIntegration component fetched from the same object in
 * Awake, so that component must already be there when Awake runs. Results of the friends, pictures
 * and requests queries are relayed to the matching callback property and skipped while it is null.
 * Score sending, request sending and request deletion pass no callback, so their outcomes are
 * never reported here. Login and logout results go first to their own callback and then, only when
 * the response carries no error, to SocialNetworkStateChange.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Front of the social network integration on the same object: each operation reports through its
/// callback property, and every login or logout through SocialNetworkStateChange.
/// </summary>
public class SocialNetworkingManager : MonoBehaviour
{
    public SocialNetworkIntegration.OnGetFriends GetFriendsCallback { get; set; }
    public SocialNetworkIntegration.OnGetPictures GetPicturesCallback { get; set; }
    public SocialNetworkIntegration.OnGetRequests GetRequestCallback { get; set; }
    public SocialNetworkIntegration.OnLoginComplete LoginCallback { get; set; }
    public SocialNetworkIntegration.OnLogoutComplete LogoutCallback { get; set; }

    public Action SocialNetworkStateChange { get; set; }

    private SocialNetworkIntegration integration;

    void Awake()
    {
        integration = GetComponent<SocialNetworkIntegration>();
        integration.Init(null);
    }

    public bool isLoggedIn()
    {
        return integration.isLoggedIn();
    }

    public string GetLoggedInUser()
    {
        return integration.loggedInUserId();
    }

    public void Login()
    {
        integration.Login(OnLoginComplete);
    }

    public void Logout()
    {
        integration.Logout(OnLogoutComplete);
    }

    public void GetFriends()
    {
        // The property is read when the result arrives, not when GetFriends is called, so a
        // callback set in between still receives it.
        integration.GetFriends(friends =>
        {
            if (GetFriendsCallback != null)
            {
                GetFriendsCallback(friends);
            }
        });
    }

    public void GetPictures(List<FriendData> friends)
    {
        integration.GetPictures(friends, pictures =>
        {
            if (GetPicturesCallback != null)
            {
                GetPicturesCallback(pictures);
            }
        });
    }

    public void GetRequests()
    {
        integration.GetRequests(requests =>
        {
            if (GetRequestCallback != null)
            {
                GetRequestCallback(requests);
            }
        });
    }

    public void SendScore(int score)
    {
        integration.SendScore(score, null);
    }

    public void SendRequest(SocialNetworkAppRequest request)
    {
        integration.SendRequest(request, null);
    }

    public void DeleteRequests(List<string> reqIds)
    {
        integration.DeleteRequests(reqIds, null);
    }

    private void OnLoginComplete(SocialNetworkResponse result)
    {
        if (LoginCallback != null)
        {
            LoginCallback(result);
        }

        // Runs after LoginCallback, so state change listeners act once the login result has
        // already been delivered.
        RaiseStateChange(result);
    }

    private void OnLogoutComplete(SocialNetworkResponse result)
    {
        if (LogoutCallback != null)
        {
            LogoutCallback(result);
        }

        RaiseStateChange(result);
    }

    private void RaiseStateChange(SocialNetworkResponse result)
    {
        // Reads result.error directly, so result must not be null; a failed login or logout raises
        // no state change.
        if (!result.error && SocialNetworkStateChange != null)
        {
            SocialNetworkStateChange();
        }
    }
}
