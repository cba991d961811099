using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A friend on the social network, with their score (levels completed), picture and any pending
/// request.
/// </summary>
public class FriendData
{
    private RequestData requestData;
    private bool canSend;

    public FriendData(string uid, string name, int score, string picUrl, int rank)
    {
        Uid = uid;
        Name = name;
        Score = score;
        PicUrl = picUrl;
    }

    public string Uid { get; private set; }
    public string Name { get; private set; }
    public int Score { get; set; }
    public string PicUrl { get; private set; }
    public Texture Picture { get; private set; }
    public bool RequestingPicUrl { get; set; }

    public RequestData RequestData
    {
        get { return requestData; }
        set { requestData = value; RaiseSocialUpdated(); }
    }

    public bool CanSend
    {
        get { return canSend; }
        set { canSend = value; RaiseSocialUpdated(); }
    }

    public Action<FriendData> pictureUpdated { get; set; }
    public Action<FriendData> socialUpdated { get; set; }

    /// <summary>
    /// Takes the name and score of a fresher copy; the picture stays, since friend lists come
    /// without one.
    /// </summary>
    public void UpdateProperties(FriendData other)
    {
        Name = other.Name;
        Score = other.Score;
    }

    public void SetPicUrl(string url, bool requestPicture)
    {
        PicUrl = url;

        if (requestPicture)
        {
            SocialNetworkSingleton.Instance.StartCoroutine(LoadPicture(url));
        }
    }

    private IEnumerator LoadPicture(string url)
    {
        WWW www = new WWW(url);
        yield return www;

        Picture = www.texture;

        if (pictureUpdated != null)
        {
            pictureUpdated(this);
        }
    }

    private void RaiseSocialUpdated()
    {
        if (socialUpdated != null)
        {
            socialUpdated(this);
        }
    }
}
