/*
 * Exercises the social layer against a fake Facebook backend: logging in and out through a connect
 * button, populating and ranking friends, sending requests with their cooldown, the paged
 * leaderboard and its scrolling, the request card, and the leaderboard tab badge. The constructor
 * seeds the fake with the device user "100", six friends with fixed scores and three incoming
 * requests. It then builds the camera, store, player and social singleton that every test shares.
 * Helpers build objects inactive so components get their fields before waking, pair buttons with
 * redispatchers, and drive the pointer one frame at a time. Tests log in before populating or
 * building a leaderboard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SocialTests : EngineTest
{
	private readonly GameObject player;
	private readonly SocialNetworkingManager social;
	private readonly FriendListManager friends;
	private GameObject screen;

	public SocialTests()
	{
		// Resetting first keeps users and requests from other tests out; logging in as the device
		// user yields FacebookId "100", as the connect test checks.
		FB.Reset();
		FB.DeviceUserId = "100";
		// Index 0 is the player and the others get ids "1" to "6", so the scores by id are: player
		// 2, 1 → 9, 2 → 7, 3 → 4, 4 → 1, 5 → 0, 6 → 6. These fix every expected ranking below.
		// "Cher" is a single word, and the leaderboard shows it as both first and last name.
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
		// Three incoming requests: r1 and r2 both come from friend 3 and r3 from friend 1, so
		// friend 3 is a single sender holding two request ids.
		FB.AppRequests.AddRange(new[] { "r1 3", "r2 3", "r3 1" }.Select(r => new FBAppRequest { Id = r.Split(' ')[0], FromId = r.Split(' ')[1], ToId = "100" }));

		new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
		new GameObject("Store", typeof(SolitaireSlotsStoreSingleton), typeof(GoodsGranter)).GetComponent<GoodsGranter>().Goods = new GoodsGranter.Good[0];
		// The player stays inactive until all six components are attached, so none of them wakes
		// without the others present.
		player = Inactive("Player");
		foreach (Type type in new[] { typeof(PlayerSingleton), typeof(CoinPurse), typeof(Identity), typeof(PlayerProgression), typeof(PlayerStatistics), typeof(SeenFlags) })
		{
			player.AddComponent(type);
		}
		player.SetActive(true);
		// Three completed levels; tests call Levels again to raise the count, and later refreshes
		// push it into the player's score (five levels give score 5 below).
		Levels(3);

		GameObject singleton = StartScene.SocialNetwork();
		singleton.SetActive(true);
		social = singleton.GetComponent<SocialNetworkingManager>();
		friends = singleton.GetComponent<FriendListManager>();
		// One frame lets the social singleton's components start before any test calls them.
		Engine.Step();
	}

	/// <summary>
	/// A child sits one unit toward negative z from its parent; a root sits at z 0.
	/// </summary>
	private static GameObject Inactive(string name, GameObject parent = null, float x = 0f, float y = 0f, bool active = false)
	{
		GameObject go = new GameObject(name);
		go.SetActive(active);
		go.transform.parent = parent != null ? parent.transform : null;
		go.transform.localPosition = new Vector3(x, y, parent != null ? -1f : 0f);
		return go;
	}

	private static GameObject Part(string name, GameObject parent, float x = 0f, float y = 0f)
	{
		return Inactive(name, parent, x, y, true);
	}

	/// <summary>
	/// Adds a 0.8-unit square clickable child at (x, y) and a new ButtonRedispatcher on the target
	/// that pairs that button with the message name. Calling it twice on one object, as the slot
	/// prefab does, leaves one redispatcher per button.
	/// </summary>
	private static Button ButtonFor(GameObject target, string message, string name, float x, float y)
	{
		GameObject go = Part(name, target, x, y);
		go.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
		ButtonRedispatcher redispatcher = target.AddComponent<ButtonRedispatcher>();
		redispatcher.button = go.AddComponent<Button>();
		redispatcher.message = message;
		return redispatcher.button;
	}

	/// <summary>Presses on the target, moves up by dy a frame later, then releases.</summary>
	private static void Click(Component target, float dy = 0f)
	{
		Engine.PressPointer();
		// Each of the two positions gets its own frame, so a non-zero dy arrives as a one-frame
		// drag; the release then gets a frame of its own.
		foreach (Vector3 world in new[] { target.transform.position, target.transform.position + new Vector3(0f, dy, 0f) })
		{
			Vector3 screen = Camera.main.WorldToScreenPoint(world);
			Engine.MovePointer(screen.x, screen.y);
			Engine.Step();
		}
		Engine.ReleasePointer();
		Engine.Step();
	}

	private void Levels(int completed)
	{
		// Builds the shape Deserialize reads: Decks maps a deck name to a dictionary holding
		// CompletedLevelsCount.
		Dictionary<string, object> deck = new Dictionary<string, object> { { "CompletedLevelsCount", completed } };
		player.GetComponent<PlayerProgression>().Deserialize(new Dictionary<string, object> { { "Decks", new Dictionary<string, object> { { "deck", deck } } } });
	}

	private void LogIn()
	{
		social.Login();
		// The test fails if the fake does not report a session within the RunUntil limit of 5.
		Assert.True(Engine.RunUntil(() => FB.IsLoggedIn, 5));
	}

	private void Populate()
	{
		bool done = false;
		// The flag is local to each call, so a second Populate, as in the request card test, waits
		// for its own completion even though earlier handlers stay subscribed.
		friends.InitializationComplete += () => done = true;
		friends.Populate();
		Assert.True(Engine.RunUntil(() => done, 10));
	}

	private LeaderboardList Leaderboard()
	{
		// The slot prefab carries name, score and rank texts, a highlight, a picture, and Send and
		// Collect buttons with one redispatcher each.
		GameObject slot = Engine.Prefab(new GameObject("Slot"));
		FriendSlotController row = slot.AddComponent<FriendSlotController>();
		row.FirstName = Part("First", slot).AddComponent<TextMesh>();
		row.LastName = Part("Last", slot).AddComponent<TextMesh>();
		row.Score = Part("Score", slot).AddComponent<TextMesh>();
		row.Rank = Part("Rank", slot).AddComponent<TextMesh>();
		row.SlotHighlight = Inactive("Highlight", slot);
		row.Picture = Part("Picture", slot).AddComponent<MeshRenderer>();
		row.RequestButton = ButtonFor(slot, "SendRequest", "Send", 1.5f, 0f).gameObject;
		row.CollectButton = ButtonFor(slot, "CollectRequest", "Collect", 2.5f, 0f).gameObject;

		GameObject root = Inactive("Leaderboard");
		LeaderboardList list = root.AddComponent<LeaderboardList>();
		list.SpinnerPane = Part("Spinner", root);
		list.LeaderboardPane = Part("Pane", root);
		list.FriendSlotContainer = Part("Slots", list.LeaderboardPane);
		list.FriendSlotPrefab = slot;
		// The list preloads four friends around the player, with two cards per page and a slot
		// spacing of -1. The touch box at x -2 is where scroll drags start.
		list.NumPreloadedFriends = 4;
		list.NumCardsPerPage = 2;
		list.DistanceBetweenSlots = -1f;
		list.VelocityDampening = 150f;
		list.SwitchTime = 0.2f;
		list.SwitchEase = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		GameObject box = Part("TouchBox", root, -2f, 0f);
		box.AddComponent<BoxCollider2D>().size = new Vector2(1f, 10f);
		list.TouchBox = box.AddComponent<SwipeListBox>();
		root.SetActive(true);
		// The list is activated and stepped before InitializeCards so its components have started.
		Engine.Step();
		list.InitializeCards();
		return list;
	}

	/// <summary>A new session's first entry to the screen; whether the badge shows after it.</summary>
	private bool EnterScreen(CardSelectorTabButton tab)
	{
		// Each call builds a fresh scene object, so the badge controller starts as on a new
		// session's entry; 2 is the only listed session day.
		screen = Inactive("CardSelectorScene");
		LeaderboardNotificationController badge = screen.AddComponent<LeaderboardNotificationController>();
		badge.Button = tab;
		badge.SessionDays = new[] { 2 };
		screen.SetActive(true);
		Engine.Step();
		return ReturnToScreen(tab);
	}

	/// <summary>An entry to the screen, from the board, in the session of the last EnterScreen.</summary>
	private bool ReturnToScreen(CardSelectorTabButton tab)
	{
		// This is the message a screen gets when coming back from the board scene.
		// DontRequireReceiver keeps the send from failing if nothing handles it.
		screen.SendMessage("OnScreenTransitionIn", "BoardScene", SendMessageOptions.DontRequireReceiver);
		return tab.NotificationActive;
	}

	[Fact]
	public void ConnectButtonLogsInAndOut()
	{
		// Counts state-change events: one for the login, one for the logout, and none for the
		// cancelled attempt.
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
		// The extra frames let the login complete and the button switch its state objects.
		Engine.Step(2);
		Assert.True(connect.LoggedInState.activeSelf);
		Assert.Equal("100", player.GetComponent<Identity>().FacebookId);

		Click(button);
		Assert.True(connect.LoggedOutState.activeSelf);
		Assert.Equal(2, changes);
		// Logging out leaves the stored FacebookId in place.
		Assert.Equal("100", player.GetComponent<Identity>().FacebookId);

		// No account on the device: the login is cancelled and nothing changes.
		FB.DeviceUserId = null;
		Click(button);
		Engine.Step(2);
		Assert.True(connect.LoggedOutState.activeSelf);
		Assert.Equal(2, changes);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PopulateSortsFriendsAndRaisesTheScoreAndASendStartsTheCooldown()
	{
		Levels(5);
		LogIn();
		Populate();
		Engine.Step(2);

		// Five levels raise the player's score from 2 to 5, so the order by score is 1 (9), 2 (7),
		// 6 (6), 100 (5), 3 (4), 4 (1), 5 (0), with the player at index 3.
		Assert.Equal(new[] { "1", "2", "6", "100", "3", "4", "5" }, friends.GetFriendRange(0, 10).Select(f => f.Uid));
		Assert.Equal(3, friends.GetPlayerIndex());
		Assert.Equal(5, FB.Users["100"].Score);
		// The first sender is friend 3, whose two requests are grouped; r3 from friend 1 is not in
		// its list.
		FriendData sender = friends.GetRequests().First();
		Assert.Equal(new[] { "r1", "r2" }, sender.RequestData.reqIds);
		Assert.NotNull(sender.Picture);
		Assert.Empty(Engine.Exceptions);

		friends.SendRequest(friends.GetFriendDataForId("1"));
		// The send time is read through reflection from a private per-friend record keyed by
		// friend id.
		var interactions = (Dictionary<string, Dictionary<string, long>>)typeof(FriendListManager).GetField("requestInteractionData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(friends);

		// Moving the stored send 25 minutes back (taking the stamp in seconds) still blocks
		// sending; a further 24 hours back allows it, so the cooldown lies between those two ages.
		interactions["1"]["lastSend"] -= 25 * 60;
		Assert.False(friends.GetFriendDataForId("1").CanSend);
		interactions["1"]["lastSend"] -= 24 * 3600;
		Assert.True(friends.GetFriendDataForId("1").CanSend);
	}

	[Fact]
	public void LeaderboardShowsAPageAroundThePlayerAndRefreshesAfterMoreLevels()
	{
		// With score 3 and three levels, the ranks are Ann 1, Bo 2, Cher 3, Cy 4, Pat 5, Di 6, Ed
		// 7. The four preloaded rows are ranks 3 to 6, around the player.
		FB.Users["100"].Score = 3;
		LogIn();
		LeaderboardList list = Leaderboard();
		Assert.False(list.LeaderboardPane.activeSelf);
		Assert.True(Engine.RunUntil(() => list.Active, 10));
		Engine.Step(3);

		FriendSlotController[] rows = list.GetComponentsInChildren<FriendSlotController>();
		Func<string[]> shown = () => rows.Select(r => r.Rank.text + " " + r.FirstName.text + "/" + r.LastName.text + " " + r.Score.text + (r.SlotHighlight.activeSelf ? " *" : "")
			+ (r.RequestButton.activeSelf ? " send" : "") + (r.CollectButton.activeSelf ? " collect" : "")).ToArray();
		Assert.False(list.SpinnerPane.activeSelf);
		// Cy offers collect for friend 3's requests, the player's row is highlighted (*) and has
		// no button, and the other two friends offer send.
		Assert.Equal(new[] { "3 Cher/Cher 6 send", "4 Cy/Diaz 4 collect", "5 Pat/Player 3 *", "6 Di/Eng 1 send" }, shown());
		Assert.All(rows, r => Assert.NotNull(r.Picture.material.mainTexture));

		Click(rows[0].RequestButton.transform);
		Click(rows[1].CollectButton.transform);
		Engine.Step(2);
		// After the send, Cher's row loses its button while the cooldown runs. Collecting consumes
		// both of friend 3's requests, puts 100 coins in the purse and turns Cy's row to send.
		Assert.Equal(new[] { "3 Cher/Cher 6", "4 Cy/Diaz 4 send", "5 Pat/Player 3 *", "6 Di/Eng 1 send" }, shown());
		Assert.Contains(FB.AppRequests, r => r.FromId == "100" && r.ToId == "6" && r.Message == friends.COIN_MESSAGE);
		Assert.DoesNotContain(FB.AppRequests, r => r.FromId == "3");
		Assert.Equal(100, player.GetComponent<CoinPurse>().Coins);

		// Five levels now top the player's score of 3. Re-initializing shows the spinner while it
		// refreshes, after which the player, at 5, moves up to rank 4 in the third row.
		Levels(5);
		list.InitializeCards();
		Assert.True(list.SpinnerPane.activeSelf);
		Assert.True(Engine.RunUntil(() => !list.SpinnerPane.activeSelf, 10));
		Engine.Step();
		Assert.Equal("4 Pat/Player 5 *", shown()[2]);
		Assert.Equal(5, FB.Users["100"].Score);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LeaderboardScrollsSpringsBackPastEitherEndDriftsAndRecenters()
	{
		LogIn();
		LeaderboardList list = Leaderboard();
		Assert.True(Engine.RunUntil(() => list.Active, 10));
		Transform slots = list.FriendSlotContainer.transform;

		// A drag past either end springs back to the limit: y 2 after dragging up 3 units, and 0
		// after dragging back down.
		Click(list.TouchBox, 3f);
		Engine.RunFor(0.5f);
		Assert.Equal(2f, slots.localPosition.y, 3);
		Click(list.TouchBox, -3f);
		Engine.RunFor(0.5f);
		Assert.Equal(0f, slots.localPosition.y, 3);

		// A short drag keeps moving after release, ending at least 0.1 beyond where it was let go
		// but short of the limit of 2.
		Click(list.TouchBox, 0.5f);
		float released = slots.localPosition.y;
		Engine.RunFor(0.5f);
		float stopped = slots.localPosition.y;
		Assert.InRange(stopped, released + 0.1f, 1.9f);

		list.Recenter();
		Engine.RunFor(0.5f);
		Assert.Equal(0f, slots.localPosition.y, 3);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ARefreshedPageSpringsBackToItsOwnBottomAndASlotShowsItsLatestFriendsPicture()
	{
		// The player is last of seven, so the first page holds three rows; with 8 levels it holds four.
		FB.Users["4"].Score = FB.Users["5"].Score = 5;
		LogIn();
		LeaderboardList list = Leaderboard();
		Assert.True(Engine.RunUntil(() => list.Active, 10));
		// Eight levels move the player to the top, and the refreshed page's own limit after a
		// 3-unit drag up is again y 2.
		Levels(8);
		list.InitializeCards();
		Assert.True(Engine.RunUntil(() => !list.SpinnerPane.activeSelf, 10));
		Engine.RunFor(0.5f);
		Click(list.TouchBox, 3f);
		Engine.RunFor(0.5f);
		Assert.Equal(2f, list.FriendSlotContainer.transform.localPosition.y, 3);

		// A slot given a second friend before the first one's picture has come shows the second's picture.
		FriendSlotController row = list.GetComponentsInChildren<FriendSlotController>()[0];
		FriendData first = new FriendData("8", "Al Ma", 0, string.Empty, 0), second = new FriendData("9", "Bea Ro", 0, string.Empty, 0);
		row.InitializeFriendData(first);
		row.InitializeFriendData(second);
		// The URLs are set in the order the friends were given, yet the slot must end up showing
		// the second friend's picture and not the first's.
		first.SetPicUrl("http://graph.test/8.png", true);
		second.SetPicUrl("http://graph.test/9.png", true);
		Assert.True(Engine.RunUntil(() => second.Picture != null, 5));
		Assert.Same(second.Picture, row.Picture.material.mainTexture);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RequestCardGrantsTheCoinsOfAllRequestsOnceAndCelebrates()
	{
		LogIn();
		// Populating twice must not duplicate the requests.
		Populate();
		Populate();
		Engine.Step(2);
		GameObject root = Inactive("RequestCard");
		RequestCardController card = root.AddComponent<RequestCardController>();
		card.AcceptPane = Part("AcceptPane", root);
		card.NoRequestsPane = Part("NoRequests", root);
		card.AcceptPortion = Part("AcceptPortion", root);
		card.RespondPortion = Part("RespondPortion", root);
		card.pictures = new[] { "A", "B", "C" }.Select(name => Part(name, root).AddComponent<MeshRenderer>().gameObject).ToArray();
		card.CoinsText = Part("Coins", root).AddComponent<TextMesh>();
		card.CoinsPerReq = 100;
		Animation animation = root.AddComponent<Animation>();
		animation.AddClip(card.AcceptAnimationStart = new AnimationClip("AcceptStart", 0.5f), "AcceptStart");
		animation.AddClip(card.AcceptAnimationEnd = new AnimationClip("AcceptEnd", 0.5f), "AcceptEnd");
		Button accept = ButtonFor(root, "AcceptRequests", "Accept", 1f, -2f);
		root.SetActive(true);

		List<FriendData> senders = friends.GetRequests();
		card.InitializeSenders(senders, senders.Select(sender => sender.RequestData).ToList());
		// Initializing twice with the same senders still counts three requests at 100 coins each:
		// 300, not 600.
		card.InitializeSenders(senders, senders.Select(sender => sender.RequestData).ToList());
		Assert.Equal("300", card.CoinsText.text);
		// Two senders, friends 3 and 1, light two of the three picture slots.
		Assert.Equal(new[] { true, true, false }, card.pictures.Select(picture => picture.activeSelf));
		Assert.NotNull(card.pictures[1].renderer.material.mainTexture);

		Click(accept);
		Engine.Step(2);
		Assert.Equal(300, player.GetComponent<CoinPurse>().Coins);
		Assert.DoesNotContain(FB.AppRequests, r => r.ToId == "100");
		// 0.6 outlasts the 0.5-long start clip; by then the card has switched to its respond
		// portion and plays the end clip.
		Engine.RunFor(0.6f);
		Assert.False(card.AcceptPortion.activeSelf);
		Assert.True(card.RespondPortion.activeSelf);
		Assert.True(animation.IsPlaying("AcceptEnd"));

		// Accepted on the card, so the next populate offers none of them for collect.
		Populate();
		Assert.All(friends.GetFriendRange(0, 10), f => Assert.Null(f.RequestData));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LeaderboardBadgeShowsOnTheFirstEntryThenOnListedSessionDaysOnceADayWhileLoggedOut()
	{
		GameObject tabObject = Inactive("LeaderboardTab", null, 2f, 3f);
		tabObject.AddComponent<BoxCollider2D>();
		CardSelectorTabButton tab = tabObject.AddComponent<CardSelectorTabButton>();
		tab.NotificationBadge = Inactive("Badge", tabObject);
		tabObject.SetActive(true);
		SeenFlags flags = player.GetComponent<SeenFlags>();
		DateTime today = DateTime.UtcNow.Date;
		Levels(4);
		// Four levels are too few for the badge, and five show it on the first entry.
		Assert.False(EnterScreen(tab));
		Levels(5);
		Assert.True(EnterScreen(tab));
		// Clicking the tab clears the badge, and neither a return from the board nor a new
		// session's entry brings it back.
		Click(tab);
		Assert.False(tab.NotificationActive);
		Assert.False(ReturnToScreen(tab));
		Assert.False(EnterScreen(tab));

		// Four played days end today. With first-seen three of them back the badge stays off;
		// moved to two back it shows, matching the listed session day 2.
		player.GetComponent<PlayerStatistics>().DaysPlayed.AddRange(new[] { today.AddDays(-3), today.AddDays(-2), today.AddDays(-1), today });
		flags.MarkSeen("LeaderboardNotificationFirstSeen", 1, today.AddDays(-3));
		flags.MarkSeen("LeaderboardNotificationLastSeen", 1, today.AddDays(-1));
		Assert.False(EnterScreen(tab));
		flags.MarkSeen("LeaderboardNotificationFirstSeen", 1, today.AddDays(-2));
		Assert.True(EnterScreen(tab));

		// Logging in hides the badge and clears the first-seen flag; logging out shows the badge
		// again at once.
		LogIn();
		Assert.False(tab.NotificationActive);
		Assert.False(flags.HasSeen("LeaderboardNotificationFirstSeen"));
		Assert.False(EnterScreen(tab));
		social.Logout();
		Assert.True(tab.NotificationActive);
		Assert.Empty(Engine.Exceptions);
	}
}
