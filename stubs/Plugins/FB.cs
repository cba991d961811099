// Stands in for the Facebook SDK for Unity (FB): sign-in and a social graph kept in memory, answering a frame later.
using System;
using System.Collections.Generic;
using System.Linq;

using Facebook;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }
}

public delegate void InitDelegate();

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public FBResult(string text, string error)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }
    public string Error { get; private set; }
}

/// <summary>
/// Stand-in only: a person on the graph, with the score they hold on the app.
/// </summary>
public class FBUser
{
    public string Id;
    public string Name;
    public string PictureUrl;
    public int Score;
    public List<string> Friends = new List<string>();
}

/// <summary>
/// Stand-in only: an app request waiting for its recipient.
/// </summary>
public class FBAppRequest
{
    public string Id;
    public string FromId;
    public string ToId;
    public string Message;
}

public static class FB
{
    /// <summary>Stand-in only: the graph that the start program or a test fills, and what the game posts to it.</summary>
    public static readonly Dictionary<string, FBUser> Users = new Dictionary<string, FBUser>();
    public static readonly List<FBAppRequest> AppRequests = new List<FBAppRequest>();

    /// <summary>Stand-in only: the account the person at this device signs in with; none cancels the login.</summary>
    public static string DeviceUserId;

    private static string userId = string.Empty;
    private static int nextRequestId = 1;
    private static Dispatcher dispatcher;

    public static bool IsLoggedIn
    {
        get { return userId != string.Empty; }
    }

    public static string UserId
    {
        get { return userId; }
    }

    /// <summary>Stand-in only: forgets the graph and the signed-in user.</summary>
    public static void Reset()
    {
        Users.Clear();
        AppRequests.Clear();
        DeviceUserId = null;
        userId = string.Empty;
    }

    public static void Init(InitDelegate onInitComplete)
    {
        Later(() => onInitComplete());
    }

    public static void PublishInstall(FacebookDelegate callback = null)
    {
        Answer(callback, () => new FBResult("true", null));
    }

    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        Answer(callback, () =>
        {
            if (DeviceUserId == null || !Users.ContainsKey(DeviceUserId))
            {
                return new FBResult(null, "User cancelled login");
            }
            userId = DeviceUserId;
            return Json(new { is_logged_in = true, user_id = userId });
        });
    }

    public static void Logout()
    {
        userId = string.Empty;
    }

    /// <summary>
    /// Answers GET /app/scores (the user and their friends, 0 for a score never posted), POST
    /// /me/scores, GET /me/apprequests, DELETE /{request-id} and GET /{user-id}/picture.
    /// </summary>
    public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        Answer(callback, () =>
        {
            if (!IsLoggedIn)
            {
                return new FBResult(null, "An active access token must be used to query information about the current user.");
            }
            string[] path = query.Split('?')[0].Trim('/').Split('/');
            string node = path[0] == "me" ? userId : path[0];
            string edge = path.Length > 1 ? path[1] : string.Empty;
            FBUser me = Users[userId];

            if (method == HttpMethod.GET && node == "app" && edge == "scores")
            {
                return Json(new { data = new[] { me.Id }.Concat(me.Friends).Select(id => new { user = new { id = id, name = Users[id].Name }, score = Users[id].Score }) });
            }
            if (method == HttpMethod.POST && node == userId && edge == "scores")
            {
                me.Score = int.Parse(formData["score"]);
                return Json(true);
            }
            if (method == HttpMethod.GET && node == userId && edge == "apprequests")
            {
                return Json(new { data = AppRequests.Where(r => r.ToId == userId).Select(r => new { id = r.Id, from = new { id = r.FromId, name = Users[r.FromId].Name }, message = r.Message }) });
            }
            if (method == HttpMethod.DELETE && edge == string.Empty && AppRequests.RemoveAll(r => r.Id == node && r.ToId == userId) > 0)
            {
                return Json(true);
            }
            if (method == HttpMethod.GET && edge == "picture" && Users.ContainsKey(node))
            {
                return Json(new { data = new { url = Users[node].PictureUrl, is_silhouette = false } });
            }
            return new FBResult(null, "Unsupported " + method + " request: " + query);
        });
    }

    /// <summary>Sends one request to each of the given friends; with no one given there is no one to pick.</summary>
    public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        Answer(callback, () =>
        {
            if (!IsLoggedIn || to == null || to.Length == 0)
            {
                return new FBResult(null, "User cancelled the request dialog");
            }
            string requestId = (nextRequestId++).ToString();
            foreach (string recipient in to)
            {
                AppRequests.Add(new FBAppRequest { Id = requestId + "_" + recipient, FromId = userId, ToId = recipient, Message = message });
            }
            return Json(new { request = requestId, to = to });
        });
    }

    private static FBResult Json(object value)
    {
        return new FBResult(JsonConvert.SerializeObject(value), null);
    }

    private static void Answer(FacebookDelegate callback, Func<FBResult> work)
    {
        Later(() =>
        {
            FBResult result = work();
            if (callback != null)
            {
                callback(result);
            }
        });
    }

    // As the SDK's own plugin object does, answers come back on the main thread in a later frame.
    private static void Later(Action answer)
    {
        if (dispatcher == null)
        {
            dispatcher = new GameObject("UnityFacebookSDKPlugin").AddComponent<Dispatcher>();
        }
        dispatcher.Answers.Add(answer);
    }

    private class Dispatcher : MonoBehaviour
    {
        public readonly List<Action> Answers = new List<Action>();

        private void Update()
        {
            Action[] due = Answers.ToArray();
            Answers.Clear();
            foreach (Action answer in due)
            {
                answer();
            }
        }
    }
}
