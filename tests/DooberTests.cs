/*
 * Tests coin doobers. A launcher spawns coin prefabs from shell data, the doober manager tracks
 * them, and touch or forced collection sends them flying to the receiver, where arrival adds their
 * value to the purse's displayed coins. The constructor builds the singletons the doobers use
 * (store, player with purse, seen flags and progression, and the doober manager with touch input),
 * places the receiver, and steps once so they wake. BoardDooberTests follows the same
 * launch-and-arrive path on the board that the real startup builds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DooberTests : EngineTest
{
	/// <summary>
	/// The layer a doober is expected to move to once it starts flying; it is registered by name in
	/// the constructor.
	/// </summary>
	private const int FlyingLayer = 8;
	private readonly CoinPurse purse;
	private readonly DooberManager manager;
	private readonly CoinDooberReceiver receiver;

	public DooberTests()
	{
		Engine.DefineLayer("FlyingDoober", FlyingLayer);
		GameObject camera = new GameObject("Camera", typeof(Camera));
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);
		new GameObject("Store", typeof(SolitaireSlotsStoreSingleton), typeof(GoodsGranter)).GetComponent<GoodsGranter>().Goods = new GoodsGranter.Good[0];
		purse = new GameObject("Player", typeof(PlayerSingleton), typeof(CoinPurse), typeof(SeenFlags), typeof(PlayerProgression)).GetComponent<CoinPurse>();
		manager = new GameObject("Doobers", typeof(DooberManagerSingleton), typeof(DooberManager), typeof(TouchController)).GetComponent<DooberManager>();
		receiver = new GameObject("PurseDisplay", typeof(CoinDooberReceiver)).GetComponent<CoinDooberReceiver>();
		// Every arrival goes to (0, 4, 0), above every launcher used here.
		receiver.transform.position = new Vector3(0, 4, 0);
		Engine.Step();
	}

	private static void Touch(Vector3 world)
	{
		// Converts the world point through the main camera at z = -10; the press is held for two
		// steps before the release.
		Vector3 screen = Camera.main.WorldToScreenPoint(world);
		Engine.MovePointer(screen.x, screen.y);
		Engine.PressPointer();
		Engine.Step(2);
		Engine.ReleasePointer();
		Engine.Step();
	}

	private static bool Flying(GameObject doober)
	{
		// A destroyed doober compares equal to null under Unity's == operator, so a coin that has
		// already arrived also counts as flying.
		return doober == null || doober.layer == FlyingLayer;
	}

	private static T CoinPrefab<T>(float secondsAlive = 100f) where T : CoinDooberBehaviour
	{
		GameObject prefab = Engine.Prefab(new GameObject("Coin"));
		// No gravity and zero velocity variance keep launches predictable; the long default
		// lifetime keeps coins from setting off on their own unless a test shortens it.
		prefab.AddComponent<Rigidbody2D>().gravityScale = 0;
		prefab.AddComponent<BoxCollider2D>();
		T coin = prefab.AddComponent<T>();
		coin.SecondsAlive = secondsAlive;
		coin.CollectThreshold = 0.2f;
		coin.VelocityVariance = 0;
		coin.MinDistortionPercent = coin.MaxDistortionPercent = 0.1f;
		return coin;
	}

	private static DooberShellData Shell(Vector3 position, params Component[] prefabs)
	{
		// Each shell gets its own launcher, whose magazine maps only the Coin type, to this shell.
		GameObject launcher = new GameObject("Launcher", typeof(DooberMagazineMapping), typeof(DooberShellData), typeof(DooberLauncher));
		launcher.transform.position = position;
		DooberShellData shell = launcher.GetComponent<DooberShellData>();
		shell.doobers = Array.ConvertAll(prefabs, prefab => prefab.gameObject);
		DooberMagazineMapping magazine = launcher.GetComponent<DooberMagazineMapping>();
		magazine.dooberShells.Add(new DooberMagazineMapping.DooberShellEntry { type = DooberMagazineMapping.DooberType.Coin, shellData = shell });
		launcher.GetComponent<DooberLauncher>().magazine = magazine;
		return shell;
	}

	private List<GameObject> Launch(DooberShellData shell, int count, int value)
	{
		List<GameObject> doobers = shell.GetComponent<DooberLauncher>().LaunchDoobers(DooberMagazineMapping.DooberType.Coin, count, receiver);
		doobers.ForEach(doober => doober.GetComponent<CoinDooberBehaviour>().Initialize(value));
		return doobers;
	}

	[Fact]
	public void LaunchSpawnsVolleysAroundTheLauncherFiredInTheArcAndRegistered()
	{
		// Two prefabs and a count of 3 give six doobers: each volley spawns one of every prefab.
		DooberShellData shell = Shell(new Vector3(1, -3, 0), CoinPrefab<CoinDooberBehaviour>(), CoinPrefab<CoinDooberBehaviour>());
		shell.positionVariance = new Vector3(0.5f, 0.5f, 0);
		shell.arcLength = 30;
		shell.muzzleDirection = Vector2.up;
		shell.initialVeclocity = 50;

		List<GameObject> doobers = Launch(shell, 3, 10);
		// FTUECoin has no shell in this magazine, so nothing is launched.
		Assert.Empty(shell.GetComponent<DooberLauncher>().LaunchDoobers(DooberMagazineMapping.DooberType.FTUECoin, 3, receiver));
		Engine.Step();

		Assert.Equal(6, doobers.Count);
		for (int i = 0; i < doobers.Count; i++)
		{
			Vector2 velocity = doobers[i].rigidbody2D.velocity;
			// Atan2(x, y) is the angle from straight up, so each velocity must lie within π/6 of
			// the up muzzle, and each speed between 0.9 and 1.1.
			Assert.InRange(Math.Abs(Math.Atan2(velocity.x, velocity.y)), 0, Math.PI / 6 + 1e-4);
			Assert.InRange(velocity.magnitude, 0.9f, 1.1f);
			// i - i % 2 is the first index of i's pair (0, 0, 2, 2, 4, 4), so both doobers of a
			// volley share one velocity.
			Assert.True(velocity == doobers[i - i % 2].rigidbody2D.velocity);
			// Taking one fixed step of motion off the position leaves the spawn offset, which must
			// stay within the 0.5 variance on both axes.
			Vector3 offset = doobers[i].transform.position - new Vector3(1, -3, 0) - (Vector3)(velocity * Time.fixedDeltaTime);
			Assert.True(Math.Abs(offset.x) <= 0.5f && Math.Abs(offset.y) <= 0.5f);
		}
		// Forcing collection of six coins worth 10 shows 60 at once, and by the next step destroys
		// them and empties the manager.
		manager.CollectDoobers(true);
		Engine.Step();
		Assert.Equal(60, purse.DisplayCoins);
		Assert.All(doobers, doober => Assert.True(doober == null));
		Assert.False(manager.hasDoobers());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CoinWaitsThenFliesBowedAndShrinkingToTheReceiverWhichShowsItsValue()
	{
		GameObject coin = Launch(Shell(new Vector3(0, -3, 0), CoinPrefab<CoinDooberBehaviour>(0.5f)), 1, 10)[0];

		// With SecondsAlive 0.5, at 0.4 s the coin has not moved and is not on the flying layer.
		Engine.RunFor(0.4f);
		Assert.Equal(new Vector3(0, -3, 0), coin.transform.position);
		Assert.NotEqual(FlyingLayer, coin.layer);

		float bow = 0, sideways = 0, scale = 1;
		// On every frame until arrival, the scale never grows and the purse still shows 0.
		bool arrived = Engine.RunUntil(() =>
		{
			if (coin == null)
			{
				return true;
			}
			Assert.InRange(coin.transform.localScale.x, 0, scale);
			scale = coin.transform.localScale.x;
			// The bow grows and shrinks smoothly: no frame moves the coin sideways by half of it.
			Assert.InRange(Math.Abs(coin.transform.position.x) - sideways, -0.35f, 0.35f);
			sideways = Math.Abs(coin.transform.position.x);
			bow = Math.Max(bow, sideways);
			Assert.Equal(0, purse.DisplayCoins);
			return false;
		}, 60);

		Assert.True(arrived);
		// At its widest the path bows 0.5 to 0.75 units sideways; the coin ends at no more than
		// 0.9 of its scale, and only arrival adds the 10.
		Assert.InRange(bow, 0.5f, 0.75f);
		Assert.InRange(scale, 0, 0.9f);
		Assert.Equal(10, purse.DisplayCoins);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TouchCollectsTouchableDoobersNearItAndCountsTheFirstPickupOnce()
	{
		// Gives the event key its round part, expected as round_00042.
		PlayerSingleton.Get<PlayerProgression>().TotalRoundsStarted = 42;
		IDictionary[] events = SentEvents(() =>
		{
			CoinDooberBehaviour untouchable = CoinPrefab<CoinDooberBehaviour>();
			untouchable.CanTouch = false;
			List<GameObject> left = Launch(Shell(new Vector3(-2, -3, 0), CoinPrefab<CoinDooberBehaviour>(), untouchable), 1, 10);
			List<GameObject> right = Launch(Shell(new Vector3(2, -3, 0), CoinPrefab<CoinDooberBehaviour>()), 1, 20);

			// Touching at (-2.5, -1) picks up the touchable left coin but neither the untouchable
			// one nor the right coin, and sets the hasCollectedDoober flag.
			Touch(new Vector3(-2.5f, -1, 0));
			Assert.True(Flying(left[0]));
			Assert.False(Flying(left[1]) || Flying(right[0]));
			Assert.True(PlayerSingleton.Get<SeenFlags>().HasSeen("hasCollectedDoober"));
			// A second pickup sends nothing more: exactly one first_doober_collected event, with
			// area ftue, is expected.
			Touch(new Vector3(2, -3, 0));
			Assert.True(Flying(right[0]));
			Assert.True(Engine.RunUntil(() => left[0] == null && right[0] == null, 60));
		});

		// Only the two touched coins arrive, 10 + 20; the untouchable coin is never collected.
		Assert.Equal(30, purse.DisplayCoins);
		Assert.Equal(new[] { "ftue|first_doober_collected|round_00042 ftue" }, events.Select(e => e["event_key"] + " " + ((IDictionary)e["event_data"])["area"]));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ForcedCollectionAwardsAtOnceAndPachinkoCoinFiresAfterItsDelayThenSnapsAndAwardsOnce()
	{
		GameObject coin = Launch(Shell(Vector3.zero, CoinPrefab<CoinDooberBehaviour>()), 1, 10)[0];
		// Collect(true) adds the value at once, and the coin is gone by the next step.
		coin.GetComponent<CoinDooberBehaviour>().Collect(true);
		Assert.Equal(10, purse.DisplayCoins);
		Engine.Step();
		Assert.True(coin == null);

		PachinkoCoinDooberBehaviour pachinkoPrefab = CoinPrefab<PachinkoCoinDooberBehaviour>();
		pachinkoPrefab.FireDelaySeconds = 1;
		pachinkoPrefab.ThresholdVariance = 1;
		// With gravity on, the pachinko coin waits its 1 s fire delay before it leaves the
		// launcher.
		pachinkoPrefab.rigidbody2D.gravityScale = 1;
		DooberShellData shell = Shell(new Vector3(0, -3, 0), pachinkoPrefab);
		shell.muzzleDirection = Vector2.up;
		shell.initialVeclocity = 50;
		GameObject pachinko = Launch(shell, 1, 5)[0];

		// Still at the launcher at 0.9 s; risen by 1.1 s.
		Engine.RunFor(0.9f);
		Assert.Equal(new Vector3(0, -3, 0), pachinko.transform.position);
		Engine.RunFor(0.2f);
		Assert.True(pachinko.transform.position.y > -3);

		// Calling CollectDoobers twice snaps the coin onto the receiver and awards its 5 only
		// once: 10 + 5 = 15.
		manager.CollectDoobers(false);
		manager.CollectDoobers(false);
		Assert.Equal(new Vector3(0, 4, 0), pachinko.transform.position);
		Assert.Equal(15, purse.DisplayCoins);
		Engine.Step();
		Assert.True(pachinko == null);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PickupRadiusWidensPastTheDooberCountThresholdAndNarrowsBelowIt()
	{
		// With a threshold of 2, three doobers widen the pickup radius so that a touch 4.5 units
		// above the launcher takes all of them. A lone coin misses that touch and is caught by one
		// 2.5 units above.
		manager.dooberCountThreshold = 2;
		DooberShellData shell = Shell(new Vector3(0, -3, 0), CoinPrefab<CoinDooberBehaviour>());
		List<GameObject> doobers = Launch(shell, 3, 1);
		Touch(new Vector3(0, 1.5f, 0));
		Assert.All(doobers, doober => Assert.True(Flying(doober)));
		Assert.True(Engine.RunUntil(() => !manager.hasDoobers(), 60));

		GameObject coin = Launch(shell, 1, 1)[0];
		Touch(new Vector3(0, 1.5f, 0));
		Assert.False(Flying(coin));
		Touch(new Vector3(0, -0.5f, 0));
		Assert.True(Flying(coin));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void MutedDoobersCollectSilentlyAndCollectDoobersActsOnAll()
	{
		CoinDooberBehaviour prefab = CoinPrefab<CoinDooberBehaviour>();
		// The loud doobers are expected to play this clip named collect when they are collected.
		prefab.gameObject.AddComponent<SFXList>().clips = new[] { new AudioClip("collect", 0.5f) };
		DooberShellData shell = Shell(Vector3.zero, prefab);
		List<GameObject> loud = Launch(shell, 2, 1);
		manager.CollectDoobers(false);
		List<GameObject> muted = Launch(shell, 2, 1);
		// Mutes the pair just launched; they then collect and fly without playing anything.
		manager.MuteDoobers();
		manager.CollectDoobers(false);

		Assert.All(loud.Concat(muted), doober => Assert.True(Flying(doober)));
		Assert.All(loud, doober => Assert.Equal(new[] { "collect" }, doober.audio.PlayedClips.Select(clip => clip.name)));
		Assert.All(muted, doober => Assert.Empty(doober.audio.PlayedClips));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BoundsPlaceTheirChildrenAsWallsAlongTheScreenEdges()
	{
		// Four child walls, expected in the order top, bottom, right, left.
		GameObject bounds = new GameObject("Bounds", typeof(DooberBoundsController));
		for (int i = 0; i < 4; i++)
		{
			new GameObject("Wall", typeof(BoxCollider2D)).transform.parent = bounds.transform;
		}
		Engine.Step();

		// The expected half-width is 5·640/960 ≈ 3.33, a half-height of 5 scaled by a 640x960
		// screen; each wall spans its edge with zero thickness.
		float halfWidth = 5f * 640 / 960;
		Vector3[] positions = { new Vector3(0, 5, 0), new Vector3(0, -5, 0), new Vector3(halfWidth, 0, 0), new Vector3(-halfWidth, 0, 0) };
		Vector2[] sizes = { new Vector2(2 * halfWidth, 0), new Vector2(2 * halfWidth, 0), new Vector2(0, 10), new Vector2(0, 10) };
		for (int i = 0; i < 4; i++)
		{
			Assert.True(positions[i] == bounds.transform.GetChild(i).position);
			Assert.True(sizes[i] == ((BoxCollider2D)bounds.transform.GetChild(i).gameObject.collider2D).size);
		}
		Assert.Empty(Engine.Exceptions);
	}
}

public class BoardDooberTests : EngineTest
{
	[Fact]
	public void CoinsLaunchedOnTheStartedBoardAddTheirValueToTheShownCoinsOnArrival()
	{
		ZenteNix.Unity.SSAPI.SSAPI.ServerUrl = null;
		Startup startup = StartScene.Build();
		Engine.Step();
		// A first-play state at level 0 with an empty board, set after the first step, before
		// startup runs to its first screen.
		PlayerSingleton.Get<FTUE>().FirstPlayState = new GameState { LevelIndex = 0, BoardState = new BoardState() };
		Assert.Equal(StartScene.BoardScene, StartScene.RunUntilFirstScreen(startup, 600));
		Transform board = startup.StateSwitch.transform.Find(StartScene.BoardScene);
		CoinPurse purse = PlayerSingleton.Get<CoinPurse>();
		int shown = purse.DisplayCoins;

		DooberReceiver receiver = board.GetComponentInChildren<DooberReceiver>();
		List<GameObject> coins = board.GetComponentInChildren<DooberLauncher>().LaunchDoobers(DooberMagazineMapping.DooberType.Coin, 10, receiver);
		coins.ForEach(coin => coin.GetComponent<CoinDooberBehaviour>().Initialize(10));
		Assert.True(Engine.RunUntil(() => !DooberManagerSingleton.Instance.GetComponent<DooberManager>().hasDoobers(), 300));

		// Ten coins of 10 add 100 to what the purse showed before the launch.
		Assert.Equal(shown + 100, purse.DisplayCoins);
		Assert.Empty(Engine.Exceptions);
	}
}
