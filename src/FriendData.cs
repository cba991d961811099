using System;
using UnityEngine;

/// <summary>
/// A friend on the social network, with their score (levels completed), picture and any pending
/// request.
/// </summary>
public class FriendData
{
    public FriendData(string uid, string name, int score, string picUrl, int rank)
    {
        throw new NotImplementedException();
    }

    public string Uid { get; private set; }
    public string Name { get; private set; }
    public int Score { get; set; }
    public string PicUrl { get; private set; }
    public Texture Picture { get; private set; }
    public RequestData RequestData { get; set; }
    public bool RequestingPicUrl { get; set; }
    public bool CanSend { get; set; }

    public Action<FriendData> pictureUpdated { get; set; }
    public Action<FriendData> socialUpdated { get; set; }

    public void UpdateProperties(FriendData other)
    {
        throw new NotImplementedException();
    }

    public void SetPicUrl(string url, bool requestPicture)
    {
        throw new NotImplementedException();
    }
}
