using System;
using System.Collections.Generic;
using AmplitudeNS.MiniJSON;
using Facebook;
using UnityEngine;

/// <summary>
/// The social network integration backed by the Facebook SDK: the player's friends who play, with
/// their scores on the app, their pictures, and coin requests sent as app requests.
/// </summary>
public class FacebookIntegration : SocialNetworkIntegration
{
    private const string PERMISSIONS = "public_profile,user_friends,publish_actions";

    public override bool isLoggedIn()
    {
        return FB.IsLoggedIn;
    }

    public override string loggedInUserId()
    {
        return FB.UserId;
    }

    public override void Init(OnInitComplete initCallback)
    {
        this.initCallback = initCallback;
        FB.Init(() =>
        {
            if (this.initCallback != null)
            {
                this.initCallback();
            }
        });
    }

    public override void PublishInstall(OnPublishInstallComplete publishInstallCallback)
    {
        this.publishInstallCallback = publishInstallCallback;
        FB.PublishInstall(result =>
        {
            if (this.publishInstallCallback != null)
            {
                this.publishInstallCallback();
            }
        });
    }

    public override void Login(OnLoginComplete loginCallback)
    {
        this.loginCallback = loginCallback;
        FB.Login(PERMISSIONS, result => this.loginCallback(Response(result)));
    }

    /// <summary>
    /// The SDK logs out at once, so the callback comes straight back.
    /// </summary>
    public override void Logout(OnLogoutComplete logoutCallback)
    {
        this.logoutCallback = logoutCallback;
        FB.Logout();
        logoutCallback(new SocialNetworkResponse(null));
    }

    /// <summary>
    /// The player and their friends who play, each with their score; pictures are asked for
    /// separately.
    /// </summary>
    public override void GetFriends(OnGetFriends onGetFriends)
    {
        getFriendsCallback = onGetFriends;
        FB.API("/app/scores?fields=score,user", HttpMethod.GET, result =>
        {
            List<FriendData> friends = new List<FriendData>();
            foreach (Dictionary<string, object> entry in Data(result))
            {
                Dictionary<string, object> user = (Dictionary<string, object>)entry["user"];
                friends.Add(new FriendData((string)user["id"], (string)user["name"], Convert.ToInt32(entry["score"]), string.Empty, 0));
            }
            getFriendsCallback(friends);
        });
    }

    /// <summary>
    /// Answers once every friend's picture URL is in, with a copy of each friend that holds it.
    /// </summary>
    public override void GetPictures(List<FriendData> friends, OnGetPictures onGetPictures)
    {
        getPicturesCallback = onGetPictures;
        List<FriendData> withPictures = new List<FriendData>();
        int expected = friends.Count;
        int answered = 0;

        foreach (FriendData friend in friends)
        {
            FB.API("/" + friend.Uid + "/picture?type=square&redirect=false", HttpMethod.GET, result =>
            {
                if (!Response(result).error)
                {
                    Dictionary<string, object> picture = (Dictionary<string, object>)((Dictionary<string, object>)Json.Deserialize(result.Text))["data"];
                    withPictures.Add(new FriendData(friend.Uid, friend.Name, friend.Score, (string)picture["url"], 0));
                }

                if (++answered == expected)
                {
                    getPicturesCallback(withPictures);
                }
            });
        }
    }

    public override void SendScore(int score, OnSendScore onSendScore)
    {
        sendScoreCallback = onSendScore;
        Dictionary<string, string> form = new Dictionary<string, string> { { "score", score.ToString() } };
        FB.API("/me/scores", HttpMethod.POST, result =>
        {
            SocialNetworkResponse response = Response(result);
            if (sendScoreCallback != null)
            {
                sendScoreCallback(response);
            }
        }, form);
    }

    public override void SendRequest(SocialNetworkAppRequest request, OnSendRequest onSendRequest)
    {
        sendRequestCallback = onSendRequest;
        FB.AppRequest(request.message, request.to, request.filters, request.excludeIds, request.maxRecipients, request.data, request.title, result =>
        {
            SocialNetworkResponse response = Response(result);
            if (sendRequestCallback != null)
            {
                sendRequestCallback(response);
            }
        });
    }

    /// <summary>
    /// The player's app requests, one RequestData a sender holding all of that sender's request ids.
    /// </summary>
    public override void GetRequests(OnGetRequests onGetRequests)
    {
        getRequestsCallback = onGetRequests;
        FB.API("/me/apprequests", HttpMethod.GET, result =>
        {
            List<RequestData> requests = new List<RequestData>();
            foreach (Dictionary<string, object> entry in Data(result))
            {
                Dictionary<string, object> from = (Dictionary<string, object>)entry["from"];
                string fromId = (string)from["id"];
                RequestData sender = requests.Find(request => request.fromId == fromId);

                if (sender == null)
                {
                    requests.Add(new RequestData(fromId, (string)from["name"], (string)entry["id"]));
                }
                else
                {
                    sender.addReqId((string)entry["id"]);
                }
            }
            getRequestsCallback(requests);
        });
    }

    /// <summary>
    /// Deletes each request; the callback gets the last answer.
    /// </summary>
    public override void DeleteRequests(List<string> reqIds, OnDeleteRequests onDeleteRequests)
    {
        deleteRequestsCallback = onDeleteRequests;
        int expected = reqIds.Count;
        int answered = 0;

        foreach (string reqId in reqIds)
        {
            FB.API("/" + reqId, HttpMethod.DELETE, result =>
            {
                SocialNetworkResponse response = Response(result);
                if (++answered == expected && deleteRequestsCallback != null)
                {
                    deleteRequestsCallback(response);
                }
            });
        }
    }

    private static SocialNetworkResponse Response(FBResult result)
    {
        if (result.Error != null)
        {
            Debug.LogWarning("Facebook: " + result.Error);
        }

        return new SocialNetworkResponse(result.Text) { error = result.Error != null };
    }

    /// <summary>
    /// The "data" list of a graph answer; an error is logged and reads as an empty list.
    /// </summary>
    private static List<object> Data(FBResult result)
    {
        if (Response(result).error)
        {
            return new List<object>();
        }

        return (List<object>)((Dictionary<string, object>)Json.Deserialize(result.Text))["data"];
    }
}
