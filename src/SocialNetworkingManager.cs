using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Front of the social network integration: each operation reports through its callback property.
/// </summary>
public class SocialNetworkingManager : MonoBehaviour
{
    public SocialNetworkIntegration.OnGetFriends GetFriendsCallback { get; set; }
    public SocialNetworkIntegration.OnGetPictures GetPicturesCallback { get; set; }
    public SocialNetworkIntegration.OnGetRequests GetRequestCallback { get; set; }
    public SocialNetworkIntegration.OnLoginComplete LoginCallback { get; set; }
    public SocialNetworkIntegration.OnLogoutComplete LogoutCallback { get; set; }

    public Action SocialNetworkStateChange { get; set; }

    public bool isLoggedIn()
    {
        throw new NotImplementedException();
    }

    public string GetLoggedInUser()
    {
        throw new NotImplementedException();
    }

    public void Login()
    {
        throw new NotImplementedException();
    }

    public void Logout()
    {
        throw new NotImplementedException();
    }

    public void GetFriends()
    {
        throw new NotImplementedException();
    }

    public void GetPictures(List<FriendData> friends)
    {
        throw new NotImplementedException();
    }

    public void GetRequests()
    {
        throw new NotImplementedException();
    }

    public void SendScore(int score)
    {
        throw new NotImplementedException();
    }

    public void SendRequest(SocialNetworkAppRequest request)
    {
        throw new NotImplementedException();
    }

    public void DeleteRequests(List<string> reqIds)
    {
        throw new NotImplementedException();
    }
}
