/*
 * Boots the program against a local analytics server and checks what it sends, archives or tracks.
 * Most tests rewrite config.json, which the server is also given, and then call Start. Start quits
 * any earlier run, so a second call acts as a relaunch on the same data folder that should pick up
 * older archives. Sent parses the server's write log as one JSON request per line, and Archives
 * lists the files still waiting in EventArchives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AmplitudeNS.MiniJSON;
using UnityEngine;
using Xunit;
using ZenteNix.Analytics;
using ZenteNix.Unity.SSAPI;

public class AnalyticsTests : EngineTest
{
	/// <summary>
	/// Running the engine for one flush interval lets queued events reach the server or the
	/// archives.
	/// </summary>
	private const float Flush = StartScene.AnalyticsFlushIntervalSeconds;
	private readonly string writeLog;
	private SSAPIServer server;
	private Startup startup;

	public AnalyticsTests()
	{
		Directory.CreateDirectory(DataPath);
		writeLog = Path.Combine(DataPath, "writelog.txt");
		Config("{}");
		server = new SSAPIServer(SSAPIServer.FreeLoopbackUrl(), Path.Combine(DataPath, "config.json"), writeLog);
		SSAPI.ServerUrl = server.Url;
	}

	public override void Dispose()
	{
		server.Dispose();
		// These Engine settings are static, so every change a test makes to them is undone here
		// before the base cleanup.
		Engine.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Engine.Platform = RuntimePlatform.LinuxPlayer;
		Engine.IsEditor = Engine.IsDebugBuild = false;
		base.Dispose();
	}

	private void Config(string json)
	{
		File.WriteAllText(Path.Combine(DataPath, "config.json"), json);
	}

	/// <summary>A run of the program as the host starts it, up to the first screen after the splash.</summary>
	private void Start()
	{
		// Quitting the previous run first makes this call behave like a relaunch, not a second
		// program in the same process.
		if (startup != null)
		{
			Engine.Quit();
		}
		Engine.Reset();
		StopAnalytics();
		startup = StartScene.Build();
		Assert.NotNull(StartScene.RunUntilFirstScreen(startup, 600));
		Assert.Empty(Engine.Exceptions);
	}

	private List<Dictionary<string, object>> Sent()
	{
		return File.Exists(writeLog) ? File.ReadAllLines(writeLog).Select(line => (Dictionary<string, object>)Json.Deserialize(line)).ToList() : new List<Dictionary<string, object>>();
	}

	private static IEnumerable<object> Keys(Dictionary<string, object> request)
	{
		return ((List<object>)request["events"]).Select(e => ((IDictionary)e)["event_key"]);
	}

	private static string[] Archives()
	{
		return Directory.Exists(EventArchives) ? Directory.GetFiles(EventArchives) : new string[0];
	}

	[Fact]
	public void StartSendsItsCountsToTheServerAndDeletesTheirArchives()
	{
		Engine.Platform = RuntimePlatform.Android;
		Start();
		Engine.RunFor(Flush);

		// Single also proves that the successful login went out in exactly one request.
		var request = Sent().Single(r => Keys(r).Contains("game_services|login_attempt|success"));
		var user = (IDictionary)request["user"];
		Assert.Equal(1, request["game_id"]);
		Assert.Equal(PlayerSingleton.Get<Identity>().InstallId, user["install_id"]);
		Assert.Equal(new object[] { "Android", SystemInfo.deviceUniqueIdentifier }, new[] { user["platform"], user["android_id"] });
		Assert.Empty(Archives());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ArchivesWaitEncryptedWhileUnreachableOrFailingAndTheNextRunSendsThem()
	{
		Engine.InternetReachability = NetworkReachability.NotReachable;
		Start();
		AnalyticsManager.Instance.Flush();
		StorableEvent stored = AnalyticsManager.Instance.CreateStoredEvent("round|abandoned");
		AnalyticsManager.Instance.SendEvent("shop|closed");
		AnalyticsManager.Instance.Flush();
		AnalyticsManager.Instance.SendStoredEvent(stored);
		Engine.RunFor(Flush);
		string[] archives = Archives();
		Assert.NotEmpty(archives);
		// The later sends carry this run's login event, so its name missing from every file shows
		// that the archives are not stored as plain text.
		Assert.DoesNotContain(archives, file => File.ReadAllText(file).Contains("login_attempt"));
		// Kept so that the last run can be checked to reuse the same key rather than make a new
		// one.
		string key = (string)PlayerSingleton.Get<GenericDataStore>().GetData("archive_encryption_key");

		// Reachable but the server is down: the sends fail and every archive stays.
		Engine.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		server.Dispose();
		Start();
		Engine.RunFor(Flush);
		// Every earlier archive survives the failed sends, and this run adds archives of its own.
		Assert.True(archives.All(File.Exists) && Archives().Length > archives.Length);

		// A copy of an archive cut short, as by a kill during the write, is dropped and the rest still go.
		string whole = File.ReadAllText(archives[0]);
		// The last three characters are cut off a copy, so the same events now exist once whole
		// and once damaged.
		File.WriteAllText(archives[0] + "cut", whole.Substring(0, whole.Length - 3));
		// The new server takes the old URL because SSAPI.ServerUrl still points there.
		server = new SSAPIServer(server.Url, Path.Combine(DataPath, "config.json"), writeLog);
		Start();
		Assert.Equal(key, PlayerSingleton.Get<GenericDataStore>().GetData("archive_encryption_key"));
		Assert.Empty(Archives());
		var sent = Sent();
		// Exactly two requests from two distinct sessions arrive, so the damaged copy sends
		// nothing of its own.
		Assert.Equal(new[] { 2, 2 }, new[] { sent.Count, sent.Select(r => r["session_id"]).Distinct().Count() });
		Assert.Equal(2, sent.SelectMany(Keys).Count(k => ((string)k).StartsWith("game_services|login_attempt|")));
		// Both events made by hand in the first run went out, including the stored one.
		Assert.Subset(new HashSet<object>(sent.SelectMany(Keys)), new HashSet<object> { "round|abandoned", "shop|closed" });
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ConfigSwitchesTurnOffAllOrSendingOrArchiving()
	{
		Config("{\"Gambit.Enabled\": \"false\"}");
		Start();
		Engine.RunFor(Flush);
		Assert.Empty(Archives());

		Config("{\"Gambit.TransmitEnabled\": \"false\"}");
		Start();
		Engine.RunFor(Flush);
		int archived = Archives().Length;
		Assert.NotEqual(0, archived);

		Config("{\"Gambit.ArchiveEnabled\": \"false\"}");
		Engine.InternetReachability = NetworkReachability.NotReachable;
		Start();
		Engine.RunFor(Flush);
		Assert.Equal(archived, Archives().Length);
		// Nothing was sent in any of the three runs: analytics was off, then sending was off, then
		// the network was down.
		Assert.Empty(Sent());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DailyCoinBucketOncePerUtcDayAndButtonsCountTheirStats()
	{
		GameObject player = new GameObject("Player");
		player.AddComponent<PlayerSingleton>();
		player.AddComponent<CoinPurse>().StartingCoins = 19999;
		player.GetComponent<CoinPurse>().ResetCoins();
		SeenFlags seen = player.AddComponent<SeenFlags>();
		player.AddComponent<FTUE>();
		GameObject screen = new GameObject("Screen");
		screen.AddComponent<DailyPlayerStatCounts>();

		GameObject buttons = new GameObject("Buttons");
		// Components on an inactive object get Awake and OnEnable only when it is activated, so
		// the fields below are set before those run.
		buttons.SetActive(false);
		FTUEStatsButtonResponder ftue = buttons.AddComponent<FTUEStatsButtonResponder>();
		StatsButtonResponder stats = buttons.AddComponent<StatsButtonResponder>();
		ftue.button = stats.button = buttons.AddComponent<Button>();
		ftue.StatKey = "first_tap";
		stats.area = "settings_ui";
		stats.taxonomy = new[] { "sound", "toggled" };
		buttons.SetActive(true);

		var events = SentEvents(() => {
			screen.SendMessage("OnScreenTransitionOut", "Next");
			// A second transition on the same UTC day adds no coin bucket event; the expected list
			// has only one before the reset below.
			screen.SendMessage("OnScreenTransitionOut", "Next");
			// Marking the daily login one tick before today's UTC midnight makes the next
			// transition count as a new day, and with one more coin the bucket reads 0003 instead
			// of 0002.
			seen.MarkSeen("DAILY_LOGIN_TIME", 1, DateTime.UtcNow.Date.AddTicks(-1));
			player.GetComponent<CoinPurse>().ModifyModelCoins(1);
			screen.SendMessage("OnScreenTransitionOut", "Next");
			// Both responders count each click, giving one first_tap and one sound|toggled event
			// per click.
			stats.button.ButtonClicked();
			stats.value = 2.5f;
			stats.button.ButtonClicked();
		});
		Assert.Equal(new[] { "economy|coin_buckets|0002 1 purchase_area", "economy|coin_buckets|0003 1 purchase_area",
			"ftue|first_tap 1 ftue", "sound|toggled 1 settings_ui", "ftue|first_tap 1 ftue", "sound|toggled 2.5 settings_ui" },
			events.Select(e => e["event_key"] + " " + e["value"] + " " + ((IDictionary)e["event_data"])["area"]));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TrackersGetTheBuildUserAndExperimentsBeforeConfigIsFetched()
	{
		Config("{\"Experiments\": \"Tabs=2\"}");
		startup = StartScene.Build();
		string[] atConfigFetched = null;
		// The snapshot is taken when config arrives: the build version, the install id as user,
		// the experiment string as area, and whether a tracker exists.
		startup.ConfigFetched = () => atConfigFetched = new[] { GA.SettingsGA.Build, GA.SettingsGA.CustomUserID, GA.SettingsGA.CustomArea,
			UnityEngine.Object.FindObjectOfType<GA_SystemTracker>() != null ? "tracker" : "no tracker" };
		Assert.NotNull(StartScene.RunUntilFirstScreen(startup, 600));
		Assert.Equal(new[] { CurrentBundleVersion.version, PlayerSingleton.Get<Identity>().InstallId, "Tabs=2", "tracker" }, atConfigFetched);

		Config("{}");
		Start();
		Assert.Equal("none", GA.SettingsGA.CustomArea);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void GoogleAnalyticsTracksSessionsScenesAndPurchasesOnlyInNonDebugPlayers()
	{
		GoogleAnalyticsSettings settings = ScriptableObject.CreateInstance<GoogleAnalyticsSettings>();
		// The profile id is private, so reflection sets it; UA-1 then appears in the logged hit
		// checked below.
		typeof(GoogleAnalyticsSettings).GetField("profileId", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, "UA-1");
		Engine.RegisterResource("GoogleAnalyticsSettings", settings);
		FieldInfo loaded = typeof(GoogleAnalyticsSettings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
		// Clearing the cached static settings makes the component load the registered resource;
		// the finally block clears it again so that later tests do not keep this profile.
		loaded.SetValue(null, null);
		try
		{
			GoogleAnalytics analytics = new GameObject("Analytics").AddComponent<GoogleAnalytics>();
			analytics.ReportSceneView("BoardScene");
			analytics.ReportPurchase("Coins", "coins_1000", 0.99);
			analytics.enabled = false;
			// Disabling the component ends the session. Item hits are cut to their first word
			// because only their ending is checked, on the next line.
			Assert.Equal(new[] { "session start", "appview BoardScene", "item", "session end" }, analytics.Analytics.Hits.Select(hit => hit.Split(' ')[0] == "item" ? "item" : hit));
			Assert.EndsWith(" Coins coins_1000 0.99 x1  ", analytics.Analytics.Hits[2]);
			Assert.StartsWith("Google Analytics hit (UA-1 ", Engine.Log.Last());
		}
		finally
		{
			loaded.SetValue(null, null);
		}

		// debug is made while IsDebugBuild is set and editor while IsEditor is set; neither
		// records any hit, not even a session start.
		Engine.IsDebugBuild = true;
		GoogleAnalytics debug = new GameObject("Debug").AddComponent<GoogleAnalytics>();
		Engine.IsDebugBuild = false;
		Engine.IsEditor = true;
		GoogleAnalytics editor = new GameObject("Editor").AddComponent<GoogleAnalytics>();
		editor.ReportSceneView("BoardScene");
		Assert.Empty(debug.Analytics.Hits.Concat(editor.Analytics.Hits));
		Assert.Empty(Engine.Exceptions);
	}
}
