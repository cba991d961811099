/*
 * Checks the spin-count widgets and the watch-to-earn ad flow. The display, icon and machine
 * helpers build components with 0.2-second clips, so half a second of engine time outlasts any of
 * them. A display reads as its current text, plus ">next" while the next text is visible. Pointer
 * and Click press at a world x on the y = 0 line, where Touchable places its colliders. W2E wires
 * a container whose completion callback appends "earned" or "failed" to outcomes. The ad tests
 * swap the ad manager's provider first, and the last test starts the game against a local SSAPI
 * server to see which provider startup installs.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using ZenteNix.Unity.SSAPI;

public class SpinTests : EngineTest
{
	private static AnimationClip Clip(string name)
	{
		return new AnimationClip(name, 0.2f);
	}

	private static TextFormatter Text(GameObject parent, string name)
	{
		GameObject go = new GameObject(name, typeof(TextMesh));
		go.transform.parent = parent.transform;
		return go.AddComponent<TextFormatter>();
	}

	private static RemainingSpinNumberDisplay Display(string name)
	{
		GameObject go = new GameObject(name, typeof(Animation));
		RemainingSpinNumberDisplay display = go.AddComponent<RemainingSpinNumberDisplay>();
		display.CurrentText = Text(go, "Current");
		display.NextText = Text(go, "Next");
		display.DecrementAnimation = Clip("Decrement");
		display.IncrementAnimation = Clip("Increment");
		display.ActiveAnimation = Clip("Active");
		display.InactiveAnimation = Clip("Inactive");
		display.ShowAnimation = Clip("Show");
		display.HideAnimation = Clip("Hide");
		display.WarningAnimation = Clip("Warning");
		return display;
	}

	private static SpinManager Manager(params RemainingSpinNumberDisplay[] displays)
	{
		SpinManager manager = new GameObject("Spins").AddComponent<SpinManager>();
		// The displays are injected into the private field through reflection, in the order given.
		typeof(SpinManager).GetField("spinDisplays", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, displays);
		return manager;
	}

	private static string Shows(RemainingSpinNumberDisplay display)
	{
		return display.CurrentText.GetComponent<TextMesh>().text + (display.NextText.gameObject.activeSelf ? ">" + display.NextText.GetComponent<TextMesh>().text : "");
	}

	[Fact]
	public void SpinManagerSetsCountsDownAndRevealsEachActiveDisplayInTurn()
	{
		RemainingSpinNumberDisplay first = Display("First"), second = Display("Second"), off = Display("Off");
		off.gameObject.SetActive(false);
		SpinManager manager = Manager(first, second, off);

		// After Reset(7) and Spin(7), the active displays are still mid-decrement and show 7,
		// while the inactive one jumps straight to 6.
		manager.Reset(7);
		manager.Spin(7);
		Assert.Equal(new[] { "7", "7", "6" }, new[] { Shows(first), Shows(second), Shows(off) });
		Assert.True(first.animation.IsPlaying("Decrement"));
		Engine.RunFor(0.5f);
		Assert.Equal(new[] { "6", "6" }, new[] { Shows(first), Shows(second) });

		// RevealSpins(4) zeroes the first active display at once and counts it up to 4 before the
		// second one starts. The inactive display keeps 6 until both active ones are done.
		manager.StartCoroutine(manager.RevealSpins(4));
		Engine.Step();
		Assert.Equal(new[] { "0", "6", "6" }, new[] { Shows(first), Shows(second), Shows(off) });
		Assert.True(Engine.RunUntil(() => Shows(first) == "4", 60));
		Assert.Equal(new[] { "0", "6" }, new[] { Shows(second), Shows(off) });
		Assert.True(Engine.RunUntil(() => Shows(second) == "4", 60));
		Assert.Equal(new[] { "4", "4", "4" }, new[] { Shows(first), Shows(second), Shows(off) });
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WarningPulsesAtThresholdOnlyWhileActiveAndEnabledAndShowHideSkipInactiveDisplays()
	{
		RemainingSpinNumberDisplay display = Display("Display"), off = Display("Off");
		off.gameObject.SetActive(false);
		SpinManager manager = Manager(display, off);

		// At 4 no clip plays and at 3 the warning starts; turning PulseEnabled off stops it and
		// keeps 2 from starting it.
		manager.Reset(4);
		Assert.False(display.animation.isPlaying);
		manager.Reset(3);
		Assert.True(display.animation.IsPlaying("Warning"));
		manager.PulseEnabled = false;
		Assert.False(display.animation.isPlaying);
		manager.Reset(2);
		Assert.False(display.animation.isPlaying);

		manager.PulseEnabled = true;
		// Once the inactive clip has finished, the display does not pulse even at 1.
		manager.SetAsInactive();
		Assert.True(display.animation.IsPlaying("Inactive"));
		Engine.RunFor(0.5f);
		manager.Reset(1);
		Assert.False(display.animation.isPlaying);

		// While hidden, SetAsInactive leaves the Hide clip playing; Show(true) ends with no clip
		// playing.
		manager.Hide(false);
		Assert.True(display.animation.IsPlaying("Hide"));
		manager.SetAsInactive();
		Assert.True(display.animation.IsPlaying("Hide"));
		manager.Show(true);
		Assert.False(display.animation.isPlaying);
		Assert.Empty(Engine.Exceptions);
	}

	private static SpinIcon Icon()
	{
		SpinIcon icon = new GameObject("Icon").AddComponent<SpinIcon>();
		icon.UnusedState = new GameObject("Unused");
		icon.UsedState = new GameObject("Used");
		icon.UseAnimation = Clip("Use");
		icon.ResetAnimation = Clip("Reset");
		icon.RevealAnimation = Clip("Reveal");
		return icon;
	}

	private static string State(SpinIcon icon)
	{
		return (icon.UnusedState.activeSelf ? "unused" : "") + (icon.UsedState.activeSelf ? "used" : "");
	}

	[Fact]
	public void SpinIconEndsUsedEitherWayAndResetOrRevealMakeItUnused()
	{
		SpinIcon icon = Icon();
		// Use(true) switches to used at once. Use() plays its clip first and shows used only after
		// 0.5 seconds have passed.
		icon.Use(true);
		Assert.Equal("used", State(icon));
		icon.Reset();
		Assert.Equal("unused", State(icon));

		icon.Use();
		Assert.Equal("unused", State(icon));
		Engine.RunFor(0.5f);
		Assert.Equal("used", State(icon));
		icon.Reveal();
		Assert.Equal("unused", State(icon));
		Assert.True(icon.animation.IsPlaying("Reveal"));
		Assert.Empty(Engine.Exceptions);
	}

	private static Button Touchable(string name, float x)
	{
		GameObject go = new GameObject(name, typeof(BoxCollider2D));
		go.transform.position = new Vector3(x, 0f, 0f);
		return go.AddComponent<Button>();
	}

	private static void Pointer(float x, bool down)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(x, 0f, 0f));
		Engine.MovePointer(screen.x, screen.y);
		if (down)
		{
			Engine.PressPointer();
		}
		else
		{
			Engine.ReleasePointer();
		}
		Engine.Step();
	}

	[Fact]
	public void SpinMachinePressesOnAnyButtonAndQueuesBehindTheRunningClip()
	{
		// Pointer converts through Camera.main, so this test makes its own camera.
		new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
		SpinMachine machine = new GameObject("Machine", typeof(Animation)).AddComponent<SpinMachine>();
		machine.Buttons = new[] { Touchable("Left", -2f), Touchable("Right", 2f) };
		machine.PressAnim = Clip("Press");
		machine.ReleaseAnim = Clip("Release");
		// The clips are added to the Animation so IsPlaying can find them by name.
		machine.animation.AddClip(machine.PressAnim, "Press");
		machine.animation.AddClip(machine.ReleaseAnim, "Release");
		List<string> played = new List<string>();
		machine.StartCoroutine(Record(machine.animation, played));

		// Press on the right button, release, wait, then press on the left: the log starts with
		// Press and Release and ends with Press, so either button triggers the press.
		Pointer(2f, true);
		Assert.True(machine.animation.IsPlaying("Press"));
		Pointer(2f, false);
		Engine.RunFor(0.5f);
		Pointer(-2f, true);
		Engine.RunFor(1f);

		Assert.Equal("Press", played[0]);
		Assert.Equal("Release", played[1]);
		Assert.Equal("Press", played[played.Count - 1]);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>Notes each clip as it starts.</summary>
	private static System.Collections.IEnumerator Record(Animation animation, List<string> played)
	{
		// last goes back to null whenever neither clip plays, so a clip starting again after a gap
		// is logged again, while a clip that keeps playing is logged once.
		string last = null;
		while (true)
		{
			string now = animation.IsPlaying("Press") ? "Press" : animation.IsPlaying("Release") ? "Release" : null;
			if (now != null && now != last)
			{
				played.Add(now);
			}
			last = now;
			yield return null;
		}
	}

	/// <summary>
	/// xUnit builds a new instance of the test class for each test, so outcomes starts empty every
	/// time.
	/// </summary>
	private readonly List<string> outcomes = new List<string>();

	private W2EButtonContainer W2E()
	{
		new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
		W2EButtonContainer container = new GameObject("W2E").AddComponent<W2EButtonContainer>();
		container.Banner = new GameObject("Banner").AddComponent<PaidSpinsBannerController>();
		container.W2EButton = Touchable("Watch", -2f);
		container.CancelButton = Touchable("Cancel", 2f);
		container.W2ELocation = "out_of_spins";
		container.W2ECompleted = succeeded => outcomes.Add(succeeded ? "earned" : "failed");
		container.Interactive = container.Shown = true;
		return container;
	}

	private static void Click(float x)
	{
		Pointer(x, true);
		Pointer(x, false);
	}

	[Fact]
	public void W2EButtonEarnsSpinsWhenTheAdIsShownAndFailsWithoutAnAdOrOnCancel()
	{
		// With the Heyzap provider, the first watch press fails, the second earns, and the cancel
		// press fails.
		new GameObject("Ads").AddComponent<HeyZapInitializer>().Initialize();
		W2E();

		Click(-2f);
		Click(-2f);
		Click(2f);

		Assert.Equal(new[] { "failed", "earned", "failed" }, outcomes);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void W2EButtonsTakeInputOnlyWhileInteractiveAndShownAndTheBannerFollowsTheActiveState()
	{
		IncentivizedAdManager.Instance.IncentivizedAdProvider = new NullIncentivizedAdProvider();
		W2EButtonContainer container = W2E();
		// The banner is hidden in the inactive state and shown again in the active state.
		container.OnBecomeInactiveState();
		Assert.False(container.Banner.gameObject.activeSelf);
		container.OnBecomeActiveState();
		Assert.True(container.Banner.gameObject.activeSelf);

		// Presses while not shown, or while not interactive, give no outcome; once both hold, a
		// watch press with the null provider fails.
		container.Shown = false;
		Click(-2f);
		container.Shown = true;
		container.Interactive = false;
		Click(2f);
		Assert.Empty(outcomes);
		container.Interactive = true;
		Click(-2f);
		Assert.Equal(new[] { "failed" }, outcomes);
	}

	/// <summary>An ad network whose ads are clicked and then cut short, at once or, while Loading, on Finish.</summary>
	private class SkippedAdProvider : IIncentivizedAdProvider
	{
		public event System.EventHandler AdClicked;
		public event System.EventHandler AdDisplayed;
		/// <summary>
		/// When set, ShowAd raises only the click, and the failed display waits for Finish.
		/// </summary>
		public bool Loading;

		public bool IsAdAvailable(string location, out string adNetwork)
		{
			// Reports an ad as available on every call, under the network name "skipper".
			adNetwork = "skipper";
			return true;
		}

		public void ShowAd(string location)
		{
			AdClicked(this, new IncentivizedAdManager.AdClickedEventArgs { Network = "skipper" });
			if (!Loading)
			{
				Finish();
			}
		}

		public void Finish()
		{
			AdDisplayed(this, new IncentivizedAdManager.AdDisplayedEventArgs { Success = false, Network = "skipper" });
		}
	}

	[Fact]
	public void AdManagerRaisesItsProvidersClicksAndDisplaysAsItsOwnAndAnUnwatchedAdFails()
	{
		IncentivizedAdManager manager = IncentivizedAdManager.Instance;
		SkippedAdProvider provider = new SkippedAdProvider();
		manager.IncentivizedAdProvider = provider;
		List<object> senders = new List<object>();
		System.EventHandler record = (sender, e) => senders.Add(sender);
		manager.AdClicked += record;
		manager.AdDisplayed += record;
		W2E();

		// Two presses each raise one click and one display, four events in all, and the manager
		// raises each of them with itself as the sender.
		Click(-2f);
		Click(-2f);
		manager.AdClicked -= record;
		manager.AdDisplayed -= record;

		Assert.Equal(new[] { "failed", "failed" }, outcomes);
		Assert.Equal(4, senders.Count);
		Assert.All(senders, sender => Assert.Same(manager, sender));

		// A second click while the ad loads gets one answer when it is shown.
		provider.Loading = true;
		Click(-2f);
		Click(-2f);
		provider.Finish();
		Assert.Equal(new[] { "failed", "failed", "failed" }, outcomes);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void StartInstallsHeyzapUnlessConfigTurnsItOff()
	{
		// Each run rewrites the config file the server was given, clears the provider and resets
		// the engine, so the provider read afterwards is the one startup installed.
		Directory.CreateDirectory(DataPath);
		string config = Path.Combine(DataPath, "config.json");
		List<string> providers = new List<string>();
		using (SSAPIServer server = new SSAPIServer(SSAPIServer.FreeLoopbackUrl(), config, Path.Combine(DataPath, "writelog.txt")))
		{
			SSAPI.ServerUrl = server.Url;
			foreach (string enabled in new[] { "true", "false" })
			{
				File.WriteAllText(config, "{\"Heyzap.Enabled\": \"" + enabled + "\"}");
				IncentivizedAdManager.Instance.IncentivizedAdProvider = null;
				Engine.Reset();
				// 600 bounds how long startup may run before reaching the first screen.
				StartScene.RunUntilFirstScreen(StartScene.Build(), 600);
				providers.Add(IncentivizedAdManager.Instance.IncentivizedAdProvider.GetType().Name);
			}
		}
		Assert.Equal(new[] { "HeyzapIncentivizedAdProvider", "NullIncentivizedAdProvider" }, providers);
		Assert.Empty(Engine.Exceptions);
	}
}
