/*
 * Declares the operations a social network backend must provide, each of them asynchronous: the
 * caller passes a delegate that receives the result once the backend has it. The protected
 * callback fields give implementations a place to hold each delegate until the matching response
 * arrives.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class SocialNetworkIntegration : MonoBehaviour
{
    public delegate void OnInitComplete();
    public delegate void OnLoginComplete(SocialNetworkResponse result);
    public delegate void OnLogoutComplete(SocialNetworkResponse result);
    public delegate void OnGetFriends(List<FriendData> data);
    public delegate void OnGetPictures(List<FriendData> data);
    public delegate void OnSendScore(SocialNetworkResponse result);
    public delegate void OnSendRequest(SocialNetworkResponse result);
    public delegate void OnGetRequests(List<RequestData> result);
    public delegate void OnDeleteRequests(SocialNetworkResponse result);
    public delegate void OnPublishInstallComplete();

    protected OnInitComplete initCallback;
    protected OnLoginComplete loginCallback;
    protected OnLogoutComplete logoutCallback;
    protected OnGetFriends getFriendsCallback;
    protected OnGetPictures getPicturesCallback;
    protected OnSendScore sendScoreCallback;
    protected OnSendRequest sendRequestCallback;
    protected OnGetRequests getRequestsCallback;
    protected OnDeleteRequests deleteRequestsCallback;
    protected OnPublishInstallComplete publishInstallCallback;


    /// <summary>
    /// isLoggedIn and loggedInUserId answer directly, unlike the other operations.
    /// </summary>
    public abstract bool isLoggedIn();
    public abstract string loggedInUserId();
    public abstract void Init(OnInitComplete initCallback);
    public abstract void PublishInstall(OnPublishInstallComplete publishInstallCallback);
    public abstract void Login(OnLoginComplete loginCallback);
    public abstract void Logout(OnLogoutComplete logoutCallback);
    public abstract void GetFriends(OnGetFriends onGetFriends);
    /// <summary>
    /// Takes the friends to look up and hands back a list of FriendData, from which
    /// FriendListManager reads the uid and picture url.
    /// </summary>
    public abstract void GetPictures(List<FriendData> friends, OnGetPictures onGetPictures);
    public abstract void SendScore(int score, OnSendScore onSendScore);
	public abstract void SendRequest(SocialNetworkAppRequest request, OnSendRequest onSendRequest);
    public abstract void GetRequests(OnGetRequests onGetRequests);
    public abstract void DeleteRequests(List<string> reqIds, OnDeleteRequests onDeleteRequests);
}
