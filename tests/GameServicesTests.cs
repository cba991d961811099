/*
 * Runs the real startup as an Android phone, an Amazon device and an iPhone. Checks that each gets
 * its own game services platform, passes scores, times and achievements on through name aliases,
 * and gets its cloud values back on the next start. Start clears the static handler and instance
 * fields of the services and SDK classes, resets the engine, then builds and runs the start scene,
 * with prepare run between the first step and the first screen. The constructor sets a loopback
 * SSAPI URL, and Dispose puts back the desktop platform, model and reachability that the static
 * engine shares across tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using Xunit;
using ZenteNix.GameServices;
using ZenteNix.Unity.SSAPI;

public class GameServicesTests : EngineTest
{
	/// <summary>
	/// Each row holds the platform, the device model and the platform type expected for it; the two
	/// Android rows differ only by model.
	/// </summary>
	private static readonly object[][] Devices = {
		new object[] { RuntimePlatform.Android, "Nexus 5", typeof(GooglePlayPlatform) },
		new object[] { RuntimePlatform.Android, "Amazon KFTHWI", typeof(AmazonPlatform) },
		new object[] { RuntimePlatform.IPhonePlayer, "iPhone7,2", typeof(IOSPlatform) } };

	private Startup startup;

	public GameServicesTests()
	{
		SSAPI.ServerUrl = SSAPIServer.FreeLoopbackUrl();
	}

	public override void Dispose()
	{
		Engine.Platform = RuntimePlatform.LinuxPlayer;
		Engine.DeviceModel = "PC";
		Engine.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		base.Dispose();
	}

	/// <summary>
	/// A new run of the start on the device: the game services and the SDKs forget their handlers,
	/// as a new process would; prepare runs once the save is loaded.
	/// </summary>
	private IGameServicesPlatform Start(object[] device, Action prepare = null)
	{
		foreach (Type type in new[] { typeof(GameServices), typeof(AGSClient), typeof(AGSWhispersyncClient), typeof(GameCenterManager), typeof(iCloudManager) })
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
			{
				// Clears only delegate-typed fields and fields whose type is the class itself,
				// such as a held instance.
				if (typeof(Delegate).IsAssignableFrom(field.FieldType) || field.FieldType == type)
				{
					field.SetValue(null, null);
				}
			}
		}
		Engine.Reset();
		Engine.Platform = (RuntimePlatform)device[0];
		Engine.DeviceModel = (string)device[1];
		startup = StartScene.Build();
		Engine.Step();
		// Runs after the first step and before the run to the first screen, so anything it sets is
		// in place when the services start.
		if (prepare != null)
		{
			prepare();
		}
		Assert.NotNull(StartScene.RunUntilFirstScreen(startup, 600));
		Assert.Empty(Engine.Exceptions);
		Assert.True(startup.IsStartupComplete);
		return GameServices.Instance.Platform;
	}

	private static void Aliases(string path, string prefix)
	{
		GameServicesAliasStore aliases = ScriptableObject.CreateInstance<GameServicesAliasStore>();
		aliases.Entries = new[] { "best", "fastest", "stars" }.Select(name => new GameServicesAliasStore.Entry { Name = name, ResourceId = prefix + name }).ToArray();
		Engine.RegisterResource(path, aliases);
	}

	[Fact]
	public void StartStartsTheDevicesPlatformAndGoesOnWhenSignInFails()
	{
		foreach (object[] device in Devices)
		{
			IGameServicesPlatform platform = Start(device);
			Assert.IsType((Type)device[2], platform);
			Assert.True(GameServices.Instance.Ready);
			Assert.DoesNotContain(Engine.Log, line => line.StartsWith("Warning: Failed to initialize game services"));

			// With no internet the same platform is chosen, but it is not Ready and a warning is
			// logged, while startup still completes.
			Engine.InternetReachability = NetworkReachability.NotReachable;
			Assert.IsType((Type)device[2], Start(device));
			Assert.False(GameServices.Instance.Ready);
			Assert.Contains(Engine.Log, line => line.StartsWith("Warning: Failed to initialize game services"));
			Engine.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		// The desktop's scene sets the test platform, which is started whatever the device.
		Assert.IsType<TestGameServicesPlatform>(Start(new object[] { RuntimePlatform.OSXPlayer, "PC" }, () => Engine.Platform = RuntimePlatform.Android));
		Assert.True(GameServices.Instance.Ready);

		// Elsewhere, with no platform set: none, started at once and never ready.
		Engine.Platform = RuntimePlatform.WindowsPlayer;
		// A bare GameServices on Windows gets the null platform; Initialized reports success with
		// itself as sender, yet Ready stays false.
		GameServices services = new GameServices();
		bool succeeded = false;
		services.Initialized += (sender, e) => succeeded = sender == services && ((GameServicesInitializedEventArgs)e).Succeeded;
		services.Initialize();
		Assert.IsType<NullGameServicesPlatform>(services.Platform);
		Assert.True(succeeded);
		Assert.False(services.Ready);
	}

	[Fact]
	public void ScoresTimesAndAchievementsReachEachServiceConverted()
	{
		foreach (object[] device in Devices)
		{
			IGameServicesPlatform platform = Start(device, () => {
				// Google Play ids are CgkI_ plus the name and iTunes ids are itunes. plus the
				// name; Amazon is expected to keep the plain names.
				Aliases("GameServices/GooglePlayAliases", "CgkI_");
				Aliases("GameServices/ITunesAliases", "itunes.");
			});
			platform.ReportScore("best", 1200);
			platform.ReportTime("fastest", 12999);
			platform.ReportAchievement("stars", 1, 3);
			platform.ShowLeaderboards();
			platform.ShowLeaderboard("best");
			platform.ShowAchievements();
			// Each platform logs one line containing ": showing" for each of the three Show calls.
			Assert.Equal(3, Engine.Log.Count(line => line.Contains(": showing")));
		}
		PlayGamesPlatform google = PlayGamesPlatform.Instance;
		Assert.Equal(new long[] { 1200, 12999 }, new[] { google.Scores["CgkI_best"], google.Scores["CgkI_fastest"] });
		// ReportAchievement("stars", 1, 3) becomes percent progress: 1 of 3 is 33.33.
		Assert.Equal(100.0 / 3, google.Achievements["CgkI_stars"], 6);

		Assert.Equal(new long[] { 1200, 12999 }, new[] { AGSLeaderboardsClient.Scores["best"], AGSLeaderboardsClient.Scores["fastest"] });
		Assert.Equal(100f / 3, AGSAchievementsClient.Progress["stars"], 4);

		// Game Center takes whole seconds, and the ids of the iTunes aliases, whose achievements are registered.
		Assert.Equal(new long[] { 1200, 12 }, new[] { GameCenterManager.Scores["itunes.best"], GameCenterManager.Scores["itunes.fastest"] });
		Assert.Equal(100f / 3, GameCenterManager.Achievements["itunes.stars"], 4);
		Assert.Equal(0f, GameCenterManager.Achievements["itunes.best"]);
		Assert.Contains("Game Center: showing leaderboard itunes.best", Engine.Log);
		IOSPlatform unmapped = (IOSPlatform)GameServices.Instance.Platform;
		// A name with no alias is passed through unchanged.
		unmapped.ShowLeaderboard("weekly");
		Assert.Equal("Game Center: showing leaderboard weekly", Engine.Log.Last());
	}

	[Fact]
	public void CloudValuesComeBackAtTheNextStartAsNewData()
	{
		foreach (object[] device in Devices)
		{
			IPlatformCloudDataStore store = Start(device).CloudDataStore;
			store.SetInt("stars", 7);
			store.SetFloat("volume", 0.25f);
			store.SetString("name", "Ann");

			int changes = 0;
			// The second start installs a new platform before startup finishes, so its
			// CloudDataChanged handler sees the stored values come back.
			store = Start(device, () => {
				IGameServicesPlatform platform = (IGameServicesPlatform)Activator.CreateInstance((Type)device[2]);
				platform.CloudDataChanged += (sender, e) => changes++;
				GameServices.Instance.Platform = platform;
			}).CloudDataStore;
			Assert.Equal(7, store.GetInt("stars", 0));
			Assert.Equal(0.25f, store.GetFloat("volume", 0f));
			Assert.Equal("Ann", store.GetString("name", null));
			// A missing key gives back the default passed in.
			Assert.Equal(-1, store.GetInt("missing", -1));
			Assert.NotEqual(0, changes);
		}
	}

	[Fact]
	public void GooglePlayConflictKeepsTheNewerCopy()
	{
		IPlatformCloudDataStore store = Start(Devices[0]).CloudDataStore;
		store.SetInt("stars", 7);
		// Another device opened the slot before this one saved again, and saves after it.
		ISavedGameMetadata other = null;
		PlayGamesPlatform.Instance.SavedGame.OpenWithManualConflictResolution("primarySlot", DataSource.ReadCacheOrNetwork, true, null, (status, game) => other = game);
		store.SetInt("stars", 8);
		// The other copy commits after this device's 8, so it is the newer one, and 9 is expected
		// after the next start.
		PlayGamesPlatform.Instance.SavedGame.CommitUpdate(other, new SavedGameMetadataUpdate.Builder().Build(), Encoding.UTF8.GetBytes("{\"stars\": 9}"), (status, game) => {});

		Assert.Equal(9, Start(Devices[0]).CloudDataStore.GetInt("stars", 0));
	}

	[Fact]
	public void GooglePlayCopiesTheLegacyStateIntoTheSlotUnlessTurnedOff()
	{
		string legacy = Path.Combine(DataPath, "GooglePlayGames.State0");
		Directory.CreateDirectory(DataPath);
		File.WriteAllText(legacy, "{\"stars\": 4}");
		// Builds a prepare step that sets the legacy flag in runtime configuration before the
		// services start.
		Func<string, Action> allowLegacy = allowed => () => PlayerSingleton.Get<RuntimeConfiguration>().SetValue(GooglePlayCloudDataStore.LEGACY_ALLOWED_FLAG, allowed);

		// With the flag false the legacy file is ignored; with it true the file is copied into the
		// slot. Once copied, the 4 stays in the slot after the file is deleted and the flag turned
		// off.
		Assert.Equal(0, Start(Devices[0], allowLegacy("false")).CloudDataStore.GetInt("stars", 0));
		Assert.Equal(4, Start(Devices[0], allowLegacy("true")).CloudDataStore.GetInt("stars", 0));
		File.Delete(legacy);
		Assert.Equal(4, Start(Devices[0], allowLegacy("false")).CloudDataStore.GetInt("stars", 0));
	}
}
