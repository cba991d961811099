/*
 * Runs the game's start-up from start to finish inside a test engine, against a local config
 * server that is given a JSON file the tests rewrite. Each test writes that config and calls
 * Start, which resets the engine, builds the start scene and runs it to its first screen. Start
 * can also hand the player object to a hook after one step, so the test can seed its save.
 * Assertions then read the player's singletons, the screen switch's children, the engine log and
 * analytics hits. The server and DataPath last for the whole test, so a later Start in the same
 * test runs on what an earlier one left behind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using ZenteNix.GameServices;
using ZenteNix.Haptics;
using ZenteNix.Unity.SSAPI;

public class StartTests : EngineTest
{
	private readonly SSAPIServer server;
	/// <summary>
	/// Reassigned by every Start; Screen and the assertions read the startup built by the latest
	/// run.
	/// </summary>
	private Startup startup;

	public StartTests()
	{
		Directory.CreateDirectory(DataPath);
		Config("{}");
		// The server gets the same config.json path that Config writes, so a test can change the
		// server's answer before calling Start.
		server = new SSAPIServer(SSAPIServer.FreeLoopbackUrl(), Path.Combine(DataPath, "config.json"), Path.Combine(DataPath, "writelog.txt"));
		SSAPI.ServerUrl = server.Url;
	}

	public override void Dispose()
	{
		server.Dispose();
		base.Dispose();
	}

	private void Config(string json)
	{
		// Overwrites the whole file, so keys from an earlier call are gone; the change applies
		// from the next Start.
		File.WriteAllText(Path.Combine(DataPath, "config.json"), json);
	}

	/// <summary>The start as the host runs it; prepare sees the player once its save is loaded.</summary>
	private string Start(Action<GameObject> prepare = null)
	{
		Engine.Reset();
		startup = StartScene.Build();
		Engine.Step();
		if (prepare != null)
		{
			prepare(PlayerSingleton.Instance.gameObject);
		}
		// Returns the name of the first screen shown, run under a limit of 600; the next assertion
		// fails the test on any engine exception raised during start-up.
		string screen = StartScene.RunUntilFirstScreen(startup, 600);
		Assert.Empty(Engine.Exceptions);
		return screen;
	}

	private GameObject Screen(string name)
	{
		// Find returns null for an unknown name, and reading gameObject from that null throws
		// rather than returning null.
		return startup.StateSwitch.transform.Find(name).gameObject;
	}

	[Fact]
	public void StartFetchesConfigStartsServicesLoadsScenesThenLeavesTheSplash()
	{
		// Config values are strings; "false" must keep the bumper and its haptic effect off.
		Config("{\"Haptics.BumperEnabled\": \"false\", \"Reels\": \"3\"}");

		Assert.Equal(StartScene.CardSelectorScene, Start());

		Assert.True(startup.IsStartupComplete);
		Assert.Equal("3", PlayerSingleton.Get<RuntimeConfiguration>().GetValue("Reels", null));
		Assert.True(GameServices.Instance.Ready);
		// The card selector must be the only active child of the switch, while the board screen
		// exists but stays inactive.
		Assert.Equal(new[] { StartScene.CardSelectorScene }, startup.StateSwitch.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
		Assert.NotNull(startup.StateSwitch.transform.Find(StartScene.BoardScene));
		Assert.DoesNotContain(Engine.Log, line => line.StartsWith("Haptic effect"));
	}

	[Fact]
	public void ProgressAndTutorialAreRestoredOnlyWithoutAGameInProgress()
	{
		// One round started with two levels done gives a case where the start-up raises the
		// rounds-started count to the level count.
		Dictionary<string, object> twoLevels = new Dictionary<string, object> {
			{ "TotalRoundsStarted", 1 }, { "TotalRoundsWon", 6 },
			{ "Decks", new Dictionary<string, object> { { "classic", new DeckProgressionState { CompletedLevelsCount = 2 }.ToDictionary() } } } };

		// A new player resumes the tutorial game on the board.
		GameState tutorial = new GameState { LevelIndex = 0, BoardState = new BoardState() };
		Assert.Equal(StartScene.BoardScene, Start(player => player.GetComponent<FTUE>().FirstPlayState = tutorial));
		PersistentGameState game = PlayerSingleton.Get<PersistentGameState>();
		// The tutorial is copied into the game state rather than stored by reference.
		Assert.NotSame(tutorial, game.CurrentState);
		Assert.Equal(0, game.CurrentState.LevelIndex);
		Assert.False(game.HasLoadedState);

		// Two levels done: rounds raised to them, the steps up to NoQuit complete, no tutorial game.
		Assert.Equal(StartScene.CardSelectorScene, Start(player => {
			// CurrentState is cleared so this run sees no game in progress and progress
			// restoration applies.
			player.GetComponent<PersistentGameState>().CurrentState = null;
			player.GetComponent<PlayerProgression>().Deserialize(twoLevels);
			player.GetComponent<FTUE>().FirstPlayState = tutorial;
		}));
		FTUE ftue = PlayerSingleton.Get<FTUE>();
		// Rounds started goes from 1 to 2, the completed level count; rounds won stays at 6
		// because it is already at least 2.
		Assert.Equal(2, PlayerSingleton.Get<PlayerProgression>().TotalRoundsStarted);
		Assert.Equal(6, PlayerSingleton.Get<PlayerProgression>().TotalRoundsWon);
		Assert.True(new[] { FTUEStep.FirstSpin, FTUEStep.FirstMatches, FTUEStep.FirstNaturalSpin, FTUEStep.JokerPlacement, FTUEStep.JokerIntro, FTUEStep.NoQuit }.All(ftue.StepIsComplete));
		Assert.False(ftue.StepIsComplete(FTUEStep.PaidSpinsIntro));

		// A game in progress goes to the board and leaves progress as it is.
		Assert.Equal(StartScene.BoardScene, Start(player => {
			player.GetComponent<PlayerProgression>().Deserialize(twoLevels);
			// Empty FTUE data means any step found complete afterwards would have been filled in
			// by the start-up.
			player.GetComponent<FTUE>().Deserialize(new Dictionary<string, object>());
			player.GetComponent<PersistentGameState>().CurrentState = new GameState { LevelIndex = 7 };
		}));
		Assert.True(PlayerSingleton.Get<PersistentGameState>().HasLoadedState);
		// With a game in progress, rounds started stays at 1 even though two levels are done.
		Assert.Equal(1, PlayerSingleton.Get<PlayerProgression>().TotalRoundsStarted);
		Assert.False(PlayerSingleton.Get<FTUE>().StepIsComplete(FTUEStep.FirstSpin));
	}

	[Fact]
	public void BumperAndHapticEffectComeFirstOnlyWithHapticsOnAndTheConfigFlag()
	{
		Config("{\"Haptics.BumperEnabled\": \"true\"}");
		Start();
		// IndexOf gives -1 when the line is missing, and InRange rejects -1.
		int effect = Engine.Log.IndexOf("Haptic effect: preroll (intensity -1)");
		// The upper bound is the card selector's appview line, so the effect must be logged before
		// that screen shows.
		Assert.InRange(effect, 0, Engine.Log.FindIndex(line => line.EndsWith("appview " + StartScene.CardSelectorScene)));
		Assert.NotNull(Screen(StartScene.SplashScene).transform.Find("HapticsBumper(Clone)"));

		HapticsManager.Instance.HapticsEnabled = false;
		try
		{
			Start();
		}
		finally
		{
			// HapticsManager.Instance is shared, so the flag is restored even if Start throws.
			HapticsManager.Instance.HapticsEnabled = true;
		}
		Assert.DoesNotContain(Engine.Log, line => line.StartsWith("Haptic effect"));
		Assert.Null(Screen(StartScene.SplashScene).transform.Find("HapticsBumper(Clone)"));
	}

	[Fact]
	public void WithTheServerDownStartCompletesOnThePreviousConfig()
	{
		Config("{\"Reels\": \"4\"}");
		Start();
		// The first run is ended before the server goes away, so only the second run finds it
		// down.
		Engine.Quit();
		server.Dispose();

		Assert.Equal(StartScene.CardSelectorScene, Start());
		Assert.Contains(Engine.Log, line => line.StartsWith("Couldn't fetch config: "));
		// Reels "4" comes from the earlier run, because this run's fetch failed.
		Assert.Equal("4", PlayerSingleton.Get<RuntimeConfiguration>().GetValue("Reels", null));
	}

	private class Blocker : ITransitionBlocker
	{
		/// <summary>
		/// Counts BeginBlocking calls; tests set FinishedBlocking to release the transition.
		/// </summary>
		public int Begun;
		public bool FinishedBlocking { get; set; }

		public void BeginBlocking()
		{
			Begun++;
		}
	}

	[Fact]
	public void SwitchEntersWithClipThenBlockersAndLeavesTheCurrentScreen()
	{
		Start();
		GameObject board = Screen(StartScene.BoardScene);
		ScreenTransition transition = board.GetComponent<ScreenTransition>();
		Blocker fromSelector = new Blocker(), fromSplash = new Blocker(), any = new Blocker();
		// The key names the screen being left, so this blocker applies only when arriving from the
		// card selector.
		transition.RegisterTransitionBlocker(fromSelector, ScreenTransition.BlockerPhase.In, StartScene.CardSelectorScene);
		transition.RegisterTransitionBlocker(fromSplash, ScreenTransition.BlockerPhase.In, StartScene.SplashScene);
		// "Any" matches any previous screen, and this blocker is registered for both the In and
		// Post phases.
		transition.RegisterTransitionBlocker(any, ScreenTransition.BlockerPhase.In | ScreenTransition.BlockerPhase.Post, "Any");
		List<string> events = new List<string>();
		startup.StateSwitch.ScreenTransitionInFinished += screen => events.Add("in " + screen.name);
		startup.StateSwitch.ScreenTransitionOutFinished += screen => events.Add("out " + screen.name);
		CoinPurse purse = PlayerSingleton.Get<CoinPurse>();
		// Changing the model coins before the switch shows the switch bringing the displayed coins
		// in line.
		purse.ModifyModelCoins(50);

		startup.StateSwitch.SendMessage("OnTransitionToScreen", StartScene.BoardScene);
		Assert.Equal(purse.Coins, purse.DisplayCoins);
		Assert.Contains("appview " + StartScene.BoardScene, GoogleAnalytics.Instance.Analytics.Hits);
		Assert.True(board.animation.IsPlaying("BoardIn"));
		// After 0.4 seconds of the clip, no In blocker has begun yet.
		Engine.RunFor(0.4f);
		Assert.Equal(0, fromSelector.Begun);
		Engine.RunFor(0.3f);
		// By 0.7 seconds the selector and Any blockers have begun once; the splash blocker has
		// not, because the screen left was the card selector.
		Assert.Equal(new[] { 1, 0, 1 }, new[] { fromSelector.Begun, fromSplash.Begun, any.Begun });
		Assert.False(Screen(StartScene.CardSelectorScene).activeSelf);
		Assert.Equal(new[] { "out " + StartScene.CardSelectorScene }, events);

		fromSelector.FinishedBlocking = any.FinishedBlocking = true;
		// The In event comes only after both begun blockers report finished.
		Engine.Step(3);
		Assert.Equal("in " + StartScene.BoardScene, events.Last());
		// Registering for both phases has still started the Any blocker only once at this point.
		Assert.Equal(1, any.Begun);

		// To itself: out, then in again.
		events.Clear();
		// Switching to the current screen still runs the full out-then-in cycle.
		startup.StateSwitch.SendMessage("OnTransitionToScreen", StartScene.BoardScene);
		Engine.RunFor(1.5f);
		Assert.Equal(new[] { "out " + StartScene.BoardScene, "in " + StartScene.BoardScene }, events);
		Assert.True(board.activeSelf);
		Assert.Equal(StartScene.BoardScene, startup.StateSwitch.PreviousState);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ConfigReplacesValuesButIgnoredKeysAndGivesExperimentVariants()
	{
		// Only "Tabs=2" parses as a variant: "Broken" has no '=' and "x" is not an integer, so
		// Spin keeps its default.
		Config("{\"Experiments\": \"Tabs=2,Broken,Spin=x\", \"Ignored\": \"server\", \"New\": \"1\"}");
		Start(player => {
			// Set after the first step but before the run to the first screen, so the server's
			// "Ignored" value is kept out of the configuration.
			startup.ConfigIgnores = new[] { "Ignored" };
			// A local key that the server doesn't send is dropped when the fetched config replaces
			// the values.
			player.GetComponent<RuntimeConfiguration>().SetValue("Stale", "x");
		});
		RuntimeConfiguration config = PlayerSingleton.Get<RuntimeConfiguration>();
		Assert.Equal(new[] { "1", null, null }, new[] { config.GetValue("New", null), config.GetValue("Ignored", null), config.GetValue("Stale", null) });

		Assert.Equal(2, Experiments.GetVariant("Tabs", 0));
		Assert.Equal(5, Experiments.GetVariant("Spin", 5));
		Assert.Single((IDictionary)Experiments.GetAllVariants());
		Assert.Equal("Tabs=2", Experiments.GetVariantsSummary());

		var events = SentEvents(() => {
			// Each tuple gives the experiment, the variant required (-1 for any) and the name,
			// which also serves as the event key.
			foreach (var required in new[] { Tuple.Create("Tabs", 2, "match"), Tuple.Create("Tabs", 1, "other"), Tuple.Create("Tabs", -1, "any"), Tuple.Create((string)null, 1, "none") })
			{
				GameObject button = new GameObject(required.Item3);
				// The button stays inactive until the responder is set up, because Unity holds
				// back Awake and OnEnable on an inactive object until it is activated.
				button.SetActive(false);
				StatsButtonResponder responder = button.AddComponent<StatsButtonResponder>();
				responder.button = button.AddComponent<Button>();
				responder.RequiredExperiment = required.Item1;
				responder.RequiredVariant = required.Item2;
				responder.taxonomy = new[] { required.Item3 };
				button.SetActive(true);
				responder.button.ButtonClicked();
			}
		});
		// "other" sends nothing, because it needs variant 1 while Tabs is 2; a null experiment
		// puts no condition on the button.
		Assert.Equal(new[] { "match", "any", "none" }, events.Select(e => e["event_key"]));
	}
}
