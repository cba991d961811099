/*
 * Starts the game in stages. Start prepares persistence and loads the splash scene additively, and
 * once that scene has finished transitioning in, three tasks begin side by side: fetching remote
 * config, initializing game services and loading the remaining scenes. Each task sets its own flag
 * when it finishes and calls TryComplete, which acts only when all three flags are set and a
 * StartupComplete handler exists. The config path also sets up the analytics and ad providers
 * before its flag is raised. The final step brings player progression and tutorial state into line
 * when no saved game was loaded.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using ZenteNix.Analytics;
using ZenteNix.GameServices;
using ZenteNix.Unity.SSAPI;

/// <summary>
/// This controller manages startup of the game, including loading scenes and
/// availablity of configuration data.
/// </summary>
public class Startup : MonoBehaviour
{
	public string SplashScene;
    public GamePersistence Persistence;
	public GameStateSwitch StateSwitch;
	public AdditiveSceneLoader SceneLoader;
    public AnalyticsInitializer OGAnalytics;
    public GA_SystemTracker GASystemTrackerPrefab;
    public HeyZapInitializer Heyzap;
    public string[] ConfigIgnores;

	/// <summary>
	/// A handler must be attached before the last task finishes, since TryComplete does nothing
	/// while this is null.
	/// </summary>
	public Action StartupComplete { get; set; }
	public Action ConfigFetched { get; set; }
	public bool IsStartupComplete { get; private set; }
	public static Startup Instance { get { return instance; } }
    /// <summary>
    /// This becomes true only after the analytics setup that follows the config response, not when
    /// the response arrives.
    /// </summary>
    public bool IsConfigFetched { get { return fetchedConfig; } }

	private static Startup instance;

	private bool scenesLoaded = false;
	private bool fetchedConfig = false;
    private bool initializedGameServices = false;

	private void Awake()
	{
		instance = this;
		IsStartupComplete = false;
	}

	private void Start()
	{
	    if (Persistence != null)
        {
            Persistence.Initialize();
        }

		// Without a splash scene and a state switch, none of the three tasks begin, so startup
		// never completes.
		if (!string.IsNullOrEmpty(SplashScene) && StateSwitch != null)
		{
			StateSwitch.ScreenTransitionInFinished += OnScreenTransitionInFinished;	
			Application.LoadLevelAdditive(SplashScene);
		}
	}

	private void OnScreenTransitionInFinished(GameObject scene)
	{
		// The event fires for every screen. Only the arrival of the splash scene counts, and
		// unsubscribing makes this run just once.
		if (scene.name == SplashScene)
		{
			StateSwitch.ScreenTransitionInFinished -= OnScreenTransitionInFinished;

			PlayerProgression progression = PlayerSingleton.Get<PlayerProgression>();

			Dictionary<string, object> requestVariables = new Dictionary<string, object>();
			requestVariables["Version"] = CurrentBundleVersion.version;
			requestVariables["OS"] = SystemInfo.operatingSystem;
			requestVariables["InstallDate"] = PlayerSingleton.Get<PlayerStatistics>().InstallDateUnix.ToString();
			requestVariables["StarCount"] = progression.GetTotalNumCompletedLevels();
			requestVariables["CoinCount"] = PlayerSingleton.Get<CoinPurse>().Coins;
			requestVariables["RoundsPlayed"] = progression.TotalRoundsStarted;
			requestVariables["RoundsWon"] = progression.TotalRoundsWon;
			requestVariables["NumPurchasedDeckPacks"] = progression.NumPurchasedDeckPacks;
			requestVariables["FBID"] = PlayerSingleton.Get<Identity>().FacebookId;
			SSAPI.GetConfig(OnGetConfigResponse, requestVariables);

            GameServices.Instance.Initialized += OnGameServicesInitialized;
            GameServices.Instance.Initialize();

            this.SceneLoader.AllScenesLoaded += OnAllScenesLoaded;
			this.SceneLoader.LoadScenes();
		}
	}

	private void OnAllScenesLoaded()
	{
		this.scenesLoaded = true;
		TryComplete();
	}

	private void OnGetConfigResponse(GetConfigRequest.Result result)
	{
		if (result.Success)
		{
			RuntimeConfiguration config = PlayerSingleton.Get<RuntimeConfiguration>();
            // Clearing first drops any keys the response no longer carries. Ignored keys are left
            // unset, so their getters fall back to the default given at each call. ConfigIgnores
            // must be assigned, even if empty, for the lookup to work.
            config.RemoveAllValues();

			foreach (KeyValuePair<string, string> kvp in result.values)
			{
                if (!ConfigIgnores.Contains(kvp.Key))
                {
				    config.SetValue(kvp.Key, kvp.Value);
                }
			}
		}
		else
		{
			// On failure, the previous config stays and startup still carries on.
			Debug.Log("Couldn't fetch config: " + result.Error);
		}

        // These run after the config is applied, so the ad toggle read below already reflects the
        // response.
        this.InitializeOGAnalytics();
	    this.InitializeHeyzap();
        this.StartCoroutine(this.InitializeGameAnalytics());
    }

    private IEnumerator InitializeGameAnalytics()
    {
        // With a tracker prefab, one frame passes after creating it before the config flag is
        // raised; without one, the flag is raised in the same frame.
        if (GASystemTrackerPrefab != null)
        {
            //GameAnalytics Version Setting
            GA.SettingsGA.Build = CurrentBundleVersion.version;
            GA.SettingsGA.SetCustomUserID(PlayerSingleton.Get<Identity>().InstallId);

            string experimentSummary = Experiments.GetVariantsSummary();
            GA.SettingsGA.SetCustomArea(!string.IsNullOrEmpty(experimentSummary) ? experimentSummary : "none");
            GameObjectUtils.InstantiateChild(GASystemTrackerPrefab, null);

            yield return null;
        }

        this.fetchedConfig = true;
        
        if (ConfigFetched != null)
        {
            ConfigFetched();
        }

        this.TryComplete();
    }

    private void InitializeOGAnalytics(){
        if (OGAnalytics != null)
        {
            OGAnalytics.Initialize();
        }
    }

    private void InitializeHeyzap()
    {
        // The ad provider counts as enabled when the config has no such key.
        if (this.Heyzap != null && PlayerSingleton.Get<RuntimeConfiguration>().GetBoolValue("Heyzap.Enabled", true))
        {
            this.Heyzap.Initialize();
        }
        else
        {
            IncentivizedAdManager adManager = IncentivizedAdManager.Instance;
            // An existing provider is kept, and the null provider is installed only when none is
            // set.
            adManager.IncentivizedAdProvider = adManager.IncentivizedAdProvider ?? new NullIncentivizedAdProvider();
        }
    }

    private void OnGameServicesInitialized(object sender, EventArgs e)
    {
        GameServices source = sender as GameServices;

        if (source != null)
        {
            source.Initialized -= OnGameServicesInitialized;
        }

        GameServicesInitializedEventArgs args = e as GameServicesInitializedEventArgs;

        // A failure is only logged, and the task still counts as done, so startup can complete
        // without game services. Plain EventArgs are treated as success.
        if (args != null && !args.Succeeded)
        {
            Debug.LogWarning("Failed to initialize game services: " + args.Error);
        }

        this.initializedGameServices = true;
        TryComplete();
    }

    private void TryComplete()
	{
        if (scenesLoaded && fetchedConfig && initializedGameServices && StartupComplete != null)
		{
            // Records whether game services are ready at the moment startup completes, not when
            // they finished initializing.
            Stats.Count(string.Empty, new string[] { "game_services", "login_attempt", GameServices.Instance.Ready ? "success" : "fail" });

			PersistentGameState gameState = PlayerSingleton.Instance.GetComponent<PersistentGameState>();
			gameState.HasLoadedState = gameState.CurrentState != null;

			// The steps below run only when no saved game was loaded.
			if (!gameState.HasLoadedState)
			{
                PlayerProgression progression = PlayerSingleton.Get<PlayerProgression>();

                int numLevelsCompleted = progression.GetTotalNumCompletedLevels();
                int roundsPlayed = progression.TotalRoundsStarted;
                // Raises the round counters to at least the completed level count and never lowers
                // them: with 5 levels and 3 rounds started, 2 are added, giving 5.
                if (roundsPlayed < numLevelsCompleted)
                {
                    progression.TotalRoundsStarted += numLevelsCompleted - roundsPlayed;
                    progression.MarkDirty();
                }

                int roundsWon = progression.TotalRoundsWon;
                if (roundsWon < numLevelsCompleted)
                {
                    progression.TotalRoundsWon += numLevelsCompleted - roundsWon;
                    progression.MarkDirty();
                }

				FTUE ftue = PlayerSingleton.Instance.GetComponent<FTUE>();
                // A player with no completed levels restarts the tutorial from a clone of the
                // first-play state, provided the first-spin step is ready.
                if (numLevelsCompleted == 0)
                {
                    //resume tutorial @ first level always
                    if (ftue.StepIsReady(FTUEStep.FirstSpin) && ftue.FirstPlayState != null)
                    {
                        gameState.CurrentState = ftue.FirstPlayState.Clone();
                    }
                }
                else if (numLevelsCompleted > 0)
                {
                    ftue.MarkAsComplete(FTUEStep.FirstSpin, true);
                    ftue.MarkAsComplete(FTUEStep.FirstMatches, true);
                    ftue.MarkAsComplete(FTUEStep.FirstNaturalSpin, true);
                }

                // Steps are marked by threshold. With 2 levels, the joker and no-quit steps are
                // marked along with the first three, and PaidSpinsIntro needs at least 4 levels.
                if (numLevelsCompleted > 1)
                {
                    ftue.MarkAsComplete(FTUEStep.JokerPlacement, true);
                    ftue.MarkAsComplete(FTUEStep.JokerIntro, true);
                    ftue.MarkAsComplete(FTUEStep.NoQuit, true);
                }

                if (numLevelsCompleted > 3)
                {
                    ftue.MarkAsComplete(FTUEStep.PaidSpinsIntro, true);
                }
			}

			// The flag is set before the event is raised, so handlers already see startup as
			// complete.
			IsStartupComplete = true;
			StartupComplete();
		}
	}
}
