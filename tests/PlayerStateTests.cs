/*
 * Checks that player data is saved, restored, migrated and reported across restarts. StartGame
 * builds the start scene (store, player components, and Startup holding GamePersistence) and plays
 * one frame. Restart asserts that no exceptions were logged, resets the engine and builds the
 * scene again, while PlayerPrefs carry state from one run to the next. Tests write values through
 * the components or seed PlayerPrefs directly, restart, and read the components back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerStateTests : EngineTest
{
	// The start scene's objects: the store, the player with its saved components, and Startup,
	// which initializes GamePersistence in its Start.
	private static GameObject StartGame()
	{
		GameObject store = new GameObject("Store");
		store.AddComponent<SolitaireSlotsStoreSingleton>();
		// The store grants 1000 coins for product coins_1000, the only product listed.
		store.AddComponent<GoodsGranter>().Goods = new[] { new GoodsGranter.Good { ProductId = "coins_1000", Type = GrantedGood.TYPE_COINS, Quantity = 1000 } };

		GameObject player = new GameObject("Player");
		// The player stays inactive while its components are added and configured, then is
		// activated once.
		player.SetActive(false);
		player.AddComponent<PlayerSingleton>();
		player.AddComponent<CoinPurse>().StartingCoins = 500;
		player.AddComponent<Appointments>().Entries = new[] { new Appointments.Appointment { Key = "daily", CooldownHours = 4, ServerOverrideKey = "Daily.Cooldown" } };
		foreach (Type type in new[] { typeof(Identity), typeof(GenericDataStore), typeof(PersistentGameState), typeof(PlayerProgression), typeof(PlayerStatistics), typeof(SeenFlags), typeof(FTUE), typeof(RuntimeConfiguration) })
		{
			player.AddComponent(type);
		}
		player.SetActive(true);

		GameObject root = new GameObject("Startup");
		root.SetActive(false);
		// Startup is given its GamePersistence before the object is activated.
		root.AddComponent<Startup>().Persistence = root.AddComponent<GamePersistence>();
		root.SetActive(true);
		Engine.Step();
		return player;
	}

	private GameObject Restart()
	{
		// Fails on any exception logged in the run being ended, before Reset starts a new one.
		Assert.Empty(Engine.Exceptions);
		Engine.Reset();
		return StartGame();
	}

	private static GameState GameInProgress()
	{
		// One column holds an unused Ace and a used King, so a restore can be checked for both
		// rank and Used.
		CardState[][] cards = { new[] { new CardState(CardRank.Ace), new CardState(CardRank.King) { Used = true } } };
		return new GameState { LevelIndex = 3, BoardState = new BoardState { BoardCards = cards } };
	}

	[Fact]
	public void PlayerSurvivesRestart()
	{
		GameObject player = StartGame();
		Assert.Equal(500, player.GetComponent<CoinPurse>().Coins);
		// 500 starting coins plus 250 gives the 750 checked after the restart.
		player.GetComponent<CoinPurse>().ModifyModelCoins(250);
		player.GetComponent<PersistentGameState>().CurrentState = GameInProgress();
		player.GetComponent<PersistentGameState>().MarkDirty();
		player.GetComponent<SeenFlags>().MarkSeen("hasCollectedDoober");
		player.GetComponent<FTUE>().MarkAsComplete(FTUEStep.FirstSpin, true);
		player.GetComponent<GenericDataStore>().SetData("installed", true);
		// This frame writes the dirty data to the PlayerSave key.
		Engine.Step();
		Assert.Contains("hasCollectedDoober", PlayerPrefs.GetString("PlayerSave"));
		// Marked after the last frame: saved on quit.
		player.GetComponent<GenericDataStore>().SetData("archive_encryption_key", "abc");
		Engine.Quit();

		player = Restart();

		Assert.Equal(750, player.GetComponent<CoinPurse>().Coins);
		GameState state = player.GetComponent<PersistentGameState>().CurrentState;
		Assert.Equal(3, state.LevelIndex);
		Assert.Equal(CardRank.King, state.BoardState.BoardCards[0][1].Rank);
		Assert.True(state.BoardState.BoardCards[0][1].Used);
		// RoundStats was never set, yet the restored state has one.
		Assert.NotNull(state.RoundStats);
		Assert.True(player.GetComponent<SeenFlags>().HasSeen("hasCollectedDoober"));
		Assert.True(player.GetComponent<FTUE>().StepIsComplete(FTUEStep.FirstSpin));
		// FirstSpin is complete and no longer ready.
		Assert.False(player.GetComponent<FTUE>().StepIsReady(FTUEStep.FirstSpin));
		Assert.True(player.GetComponent<GenericDataStore>().GetBool("installed", false));
		Assert.Equal("abc", player.GetComponent<GenericDataStore>().GetData("archive_encryption_key"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void Version1SaveIsMigratedOnce()
	{
		PersistentGameState holder = new GameObject().AddComponent<PersistentGameState>();
		holder.CurrentState = GameInProgress();
		// Writes the serialized state, the coins and the installed flag under the legacy keys.
		PlayerPrefs.SetString("gamestate", (string)holder.Serialize()["serialized"]);
		PlayerPrefs.SetInt("coins", 1234);
		PlayerPrefs.SetInt("installed", 1);

		GameObject player = Restart();
		Assert.Equal(1234, player.GetComponent<CoinPurse>().Coins);
		// Display coins match model coins right after migration.
		Assert.Equal(1234, player.GetComponent<CoinPurse>().DisplayCoins);
		Assert.True(player.GetComponent<GenericDataStore>().GetBool("installed", false));
		Assert.Equal(3, player.GetComponent<PersistentGameState>().CurrentState.LevelIndex);
		// Migration removes every legacy key.
		Assert.False(PlayerPrefs.HasKey("coins") || PlayerPrefs.HasKey("installed") || PlayerPrefs.HasKey("gamestate"));

		// A legacy key written again after migration is ignored on the next start.
		PlayerPrefs.SetInt("coins", 9);
		Assert.Equal(1234, Restart().GetComponent<CoinPurse>().Coins);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DamagedGameInProgressLeavesNoGame()
	{
		// The game-in-progress XML is cut off, while the coins entry is valid.
		PlayerPrefs.SetString("PlayerSave", """{"coins":{"amount":42},"game-in-progress":{"serialized":"<GameState><Board"}}""");

		GameObject player = Restart();

		// The bad game is dropped, the rest of the save still loads, and no exception is logged.
		Assert.Null(player.GetComponent<PersistentGameState>().CurrentState);
		Assert.Equal(42, player.GetComponent<CoinPurse>().Coins);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PurchasedCoinsReachThePurse()
	{
		CoinPurse purse = StartGame().GetComponent<CoinPurse>();
		List<string> updates = new List<string>();
		purse.CoinsUpdated += (now, old) => updates.Add("model " + now + " " + old);
		purse.ViewCoinsUpdated += (now, old) => updates.Add("view " + now + " " + old);

		StoreBilling.CompletePurchase("coins_1000");
		StoreBilling.CompletePurchase("unknown");

		// The view event comes before the model event, each with new 1500 and old 500; the unknown
		// product adds no update.
		Assert.Equal(new[] { "view 1500 500", "model 1500 500" }, updates);
		Assert.Equal(1500, purse.DisplayCoins);

		// With infinite set, the spend of 100 is ignored while the gain of 5 is kept: 1500 + 5 =
		// 1505.
		purse.infinite = true;
		purse.ModifyModelCoins(-100);
		purse.ModifyModelCoins(5);
		Assert.Equal(1505, purse.Coins);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CooldownTakesWellFormedServerOverrideAndIsSaved()
	{
		GameObject player = StartGame();
		Appointments appointments = player.GetComponent<Appointments>();
		RuntimeConfiguration config = player.GetComponent<RuntimeConfiguration>();

		// A three-part value sets a 30-minute cooldown.
		config.SetValue("Daily.Cooldown", "0:30:0");
		appointments.Fulfill("daily");
		Assert.InRange(appointments.GetTimeRemaining("daily").TotalMinutes, 29.9, 30);

		// A two-part value is not taken, so the four-hour CooldownHours applies and just under
		// 4:00 formats as 03:59.
		config.SetValue("Daily.Cooldown", "0:30");
		appointments.Fulfill("daily");
		Assert.Equal("03:59", appointments.GetFormattedTimeRemaining("daily", "{0:D2}:{1:D2}"));
		Engine.Step();

		player = Restart();
		appointments = player.GetComponent<Appointments>();
		// After the restart the default format adds seconds, and the override value itself was
		// saved too.
		Assert.Matches("^03:59:[0-5][0-9]$", appointments.GetFormattedTimeRemaining("daily"));
		Assert.Equal("0:30", player.GetComponent<RuntimeConfiguration>().GetValue("Daily.Cooldown", null));

		appointments.ClearAllAppointments();
		Assert.Equal(TimeSpan.Zero, appointments.GetTimeRemaining("daily"));
	}

	[Fact]
	public void ConfigurationGettersFallBackToDefaults()
	{
		RuntimeConfiguration config = StartGame().GetComponent<RuntimeConfiguration>();
		config.SetValue("Int", "12");
		config.SetValue("Bad", "twelve");
		config.SetValue("Bool", "true");

		Assert.Equal(12, config.GetIntValue("Int", 5));
		// Unparsable text gives the default.
		Assert.Equal(5, config.GetIntValue("Bad", 5));
		Assert.True(config.GetBoolValue("Bool", false));
		config.RemoveAllValues();
		// After RemoveAllValues the default comes back.
		Assert.False(config.GetBoolValue("Bool", false));
	}

	[Fact]
	public void ProgressionAndStatisticsComeFromTheSave()
	{
		DateTime yesterday = DateTime.UtcNow.Date.AddDays(-1);
		// The save has two decks with 3 and 2 completed levels, one purchased deck pack, and
		// yesterday as the only day played.
		PlayerPrefs.SetString("PlayerSave", $$$"""
			{"progression":{"TotalRoundsStarted":7,"Decks":{"a":{"CompletedLevelsCount":3},"b":{"CompletedLevelsCount":2}},
				"DeckPacks":{"p":{"Purchased":true},"q":{"Purchased":false}} },
			 "statistics":{"InstallDateUnix":1000,"DaysPlayed":[{{{yesterday.Ticks}}}]}}
			""");

		GameObject player = Restart();
		PlayerProgression progression = player.GetComponent<PlayerProgression>();
		Assert.Equal(5, progression.GetTotalNumCompletedLevels());
		Assert.Equal(1, progression.NumPurchasedDeckPacks);
		Assert.Equal(7, progression.TotalRoundsStarted);
		Assert.Equal(1000, player.GetComponent<PlayerStatistics>().InstallDateUnix);
		// Loading adds today after yesterday.
		Assert.Equal(new[] { yesterday, DateTime.UtcNow.Date }, player.GetComponent<PlayerStatistics>().DaysPlayed);

		List<string> updates = new List<string>();
		progression.NumCompletedLevelsUpdated += (deck, now, old) => updates.Add(deck + " " + now + " " + old);
		Dictionary<string, object> saved = progression.Serialize();
		((Dictionary<string, object>)((Dictionary<string, object>)saved["Decks"])["a"])["CompletedLevelsCount"] = 4;
		// Only deck a changes, from 3 to 4, so exactly one update fires; the unchanged deck b
		// stays silent.
		progression.Deserialize(saved);
		Assert.Equal(new[] { "a 4 3" }, updates);

		Engine.Step();
		// Today is already recorded, so a second start on the same day adds no entry.
		Assert.Equal(2, Restart().GetComponent<PlayerStatistics>().DaysPlayed.Count);
	}

	[Fact]
	public void NewPlayerGetsInstallDateAndToday()
	{
		PlayerStatistics statistics = StartGame().GetComponent<PlayerStatistics>();
		long installed = statistics.InstallDateUnix;
		// A fresh install stamps the current time in Unix seconds, within 5 s, and records today
		// as played.
		Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - installed, 0, 5);
		Assert.Equal(new[] { DateTime.UtcNow.Date }, statistics.DaysPlayed);

		// A restart keeps the install stamp.
		Assert.Equal(installed, Restart().GetComponent<PlayerStatistics>().InstallDateUnix);
	}

	[Fact]
	public void SeenFlagKeepsTimeOfLastMarkingUntilCleared()
	{
		SeenFlags flags = StartGame().GetComponent<SeenFlags>();
		DateTime time = new DateTime(2015, 3, 4, 5, 6, 7, DateTimeKind.Utc);
		// -1 means never marked.
		Assert.Equal(-1, flags.LastSeen("DAILY_LOGIN_TIME"));

		flags.MarkSeen("DAILY_LOGIN_TIME", 1, time);
		// LastSeen returns the ticks of the time passed to MarkSeen.
		Assert.Equal(time.Ticks, flags.LastSeen("DAILY_LOGIN_TIME"));

		flags.ClearSeen("DAILY_LOGIN_TIME");
		Assert.False(flags.HasSeen("DAILY_LOGIN_TIME"));
		Assert.Equal(-1, flags.LastSeen("DAILY_LOGIN_TIME"));
	}

	[Fact]
	public void CountsAreAnalyticsEventsNamedByTaxonomy()
	{
		// FTUE is built on its own, outside StartGame.
		FTUE ftue = new GameObject().AddComponent<FTUE>();
		// Before analytics start the count is dropped.
		ftue.RecordStat("first_spin");

		// SentEvents runs the action and returns the events sent meanwhile, each read as a
		// dictionary with event_key, value and event_data.
		var events = SentEvents(() => {
			ftue.RecordStat("first_spin");
			Stats.Count(CommonTaxonomy.PURCHASE_AREA, 2f, "economy", "coin_buckets", "0001");
		}).Select(e => e["event_key"] + " " + e["value"] + " " + ((IDictionary)e["event_data"])["area"]);
		// Keys join the taxonomy parts with '|'. The FTUE count is prefixed ftue, with value 1 and
		// area ftue, and the purchase count keeps its 2 and area purchase_area.
		Assert.Equal(new[] { "ftue|first_spin 1 ftue", "economy|coin_buckets|0001 2 purchase_area" }, events);
	}
}
