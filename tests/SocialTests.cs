using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests : EngineTest
{
	private readonly GameObject player;
	private readonly SocialNetworkingManager social;
	private readonly FriendListManager friends;

	public SocialTests()
	{
		FB.Reset();
		FB.DeviceUserId = "100";
		string[] names = { "Pat Player", "Ann Lee", "Bo Chan", "Cy Diaz", "Di Eng", "Ed Fox", "Cher" };
		int[] scores = { 2, 9, 7, 4, 1, 0, 6 };
		for (int i = 0; i < names.Length; i++)
		{
			string id = i == 0 ? "100" : i.ToString();
			FB.Users[id] = new FBUser { Id = id, Name = names[i], Score = scores[i], PictureUrl = "http://graph.test/" + id + ".png" };
			if (i > 0)
			{
				FB.Users["100"].Friends.Add(id);
			}
		}
		FB.AppRequests.Add(new FBAppRequest { Id = "r1", FromId = "3", ToId = "100" });
		FB.AppRequests.Add(new FBAppRequest { Id = "r2", FromId = "3", ToId = "100" });
		FB.AppRequests.Add(new FBAppRequest { Id = "r3", FromId = "1", ToId = "100" });

		new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
		new GameObject("Store", typeof(SolitaireSlotsStoreSingleton), typeof(GoodsGranter));
		player = Inactive("Player");
		player.AddComponent<PlayerSingleton>();
		foreach (Type type in new[] { typeof(CoinPurse), typeof(Identity), typeof(PlayerProgression), typeof(PlayerStatistics), typeof(SeenFlags) })
		{
			player.AddComponent(type);
		}
		player.SetActive(true);
		Levels(3);

		GameObject singleton = Inactive("Social");
		singleton.AddComponent<SocialNetworkSingleton>();
		singleton.AddComponent<FacebookIntegration>();
		social = singleton.AddComponent<SocialNetworkingManager>();
		friends = singleton.AddComponent<FriendListManager>();
		friends.socialNetwork = social;
		friends.SendCooldownHours = 24;
		friends.UseRequests = true;
		friends.RequestValue = 100;
		singleton.SetActive(true);
		Engine.Step();
	}

	private static GameObject Inactive(string name, GameObject parent = null, float x = 0f, float y = 0f)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.parent = parent != null ? parent.transform : null;
		go.transform.localPosition = new Vector3(x, y, parent != null ? -1f : 0f);
		return go;
	}

	private static Button ButtonFor(GameObject target, string message, string name, float x, float y)
	{
		GameObject go = Inactive(name, target, x, y);
		go.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
		ButtonRedispatcher redispatcher = target.AddComponent<ButtonRedispatcher>();
		redispatcher.button = go.AddComponent<Button>();
		redispatcher.message = message;
		go.SetActive(true);
		return redispatcher.button;
	}

	private static void Point(Vector3 world)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(world);
		Engine.MovePointer(screen.x, screen.y);
		Engine.Step();
	}

	private static void Click(Component target)
	{
		Engine.PressPointer();
		Point(target.transform.position);
		Engine.ReleasePointer();
		Engine.Step();
	}

	private void Levels(int completed)
	{
		Dictionary<string, object> deck = new Dictionary<string, object> { { "CompletedLevelsCount", completed } };
		player.GetComponent<PlayerProgression>().Deserialize(new Dictionary<string, object> { { "Decks", new Dictionary<string, object> { { "deck", deck } } } });
	}

	private void LogIn()
	{
		social.Login();
		Assert.True(Engine.RunUntil(() => FB.IsLoggedIn, 5));
	}

	private void Populate()
	{
		bool done = false;
		friends.InitializationComplete += () => done = true;
		friends.Populate();
		Assert.True(Engine.RunUntil(() => done, 10));
	}

	[Fact]
	public void ConnectButtonLogsInAndOut()
	{
		int changes = 0;
		social.SocialNetworkStateChange += () => changes++;
		GameObject root = Inactive("Connect");
		SocialNetworkConnectButton connect = root.AddComponent<SocialNetworkConnectButton>();
		connect.LoggedInState = Inactive("In", root);
		connect.LoggedOutState = Inactive("Out", root);
		Button button = ButtonFor(root, "Connect", "Toggle", 1f, 1f);
		root.SetActive(true);
		Assert.True(connect.LoggedOutState.activeSelf);

		Click(button);
		Engine.Step(2);
		Assert.True(social.isLoggedIn());
		Assert.True(connect.LoggedInState.activeSelf);
		Assert.False(connect.LoggedOutState.activeSelf);
		Assert.Equal("100", player.GetComponent<Identity>().FacebookId);

		Click(button);
		Assert.False(FB.IsLoggedIn);
		Assert.True(connect.LoggedOutState.activeSelf);
		Assert.Equal(2, changes);
		Assert.Equal("100", player.GetComponent<Identity>().FacebookId);

		// No account on the device: the login is cancelled and nothing changes.
		FB.DeviceUserId = null;
		Click(button);
		Engine.Step(2);
		Assert.True(connect.LoggedOutState.activeSelf);
		Assert.Equal(2, changes);
		Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions));
	}

	[Fact]
	public void PopulateSortsRaisesScoreAndSendsAndCollectsRequests()
	{
		LogIn();
		Populate();
		Engine.Step(2);

		Assert.Equal(new[] { "1", "2", "6", "3", "100", "4", "5" }, friends.GetFriendRange(0, 10).Select(f => f.Uid));
		Assert.Equal(4, friends.GetPlayerIndex());
		Assert.Equal(3, FB.Users["100"].Score);
		FriendData sender = friends.GetRequests().First();
		Assert.Equal(new[] { "r1", "r2" }, sender.RequestData.reqIds);
		Assert.NotNull(sender.Picture);

		FriendData ann = friends.GetFriendDataForId("1");
		Assert.True(ann.CanSend);
		friends.SendRequest(ann);
		friends.CollectRequest(sender);
		Engine.Step(2);
		Assert.False(friends.GetFriendDataForId("1").CanSend);
		Assert.Contains(FB.AppRequests, r => r.FromId == "100" && r.ToId == "1" && r.Message == friends.COIN_MESSAGE);
		Assert.Equal(new[] { "r3" }, FB.AppRequests.Where(r => r.ToId == "100").Select(r => r.Id));
		Assert.Equal(100, player.GetComponent<CoinPurse>().Coins);
		Assert.Null(sender.RequestData);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SendCooldownLastsSendCooldownHours()
	{
		LogIn();
		Populate();
		FriendData ann = friends.GetFriendDataForId("1");
		friends.SendRequest(ann);
		var interactions = (Dictionary<string, Dictionary<string, long>>)typeof(FriendListManager).GetField("requestInteractionData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(friends);

		interactions["1"]["lastSend"] -= 25 * 60;
		Assert.False(friends.GetFriendDataForId("1").CanSend);
		interactions["1"]["lastSend"] -= 24 * 3600;
		Assert.True(friends.GetFriendDataForId("1").CanSend);
	}
}
