using System.Reflection;
using UnityEngine;
using ZenteNix.Analytics;

/// <summary>
/// Builds what the game's first scene holds and registers the screens' scenes, with their
/// inspector values. Each object is filled while inactive and then activated, so its components
/// wake with their values set, as when Unity loads a scene.
/// </summary>
public static class StartScene
{
    public const string SplashScene = "SplashScene";
    public const string CardSelectorScene = "CardSelectorScene";
    public const string BoardScene = "BoardScene";
    public const float AnalyticsFlushIntervalSeconds = 10f;

    public static Startup Build()
    {
        Engine.RegisterScene(SplashScene, BuildSplash);
        Engine.RegisterScene(CardSelectorScene, () => Screen(CardSelectorScene, null, null));
        Engine.RegisterScene(BoardScene, () => Screen(BoardScene, new AnimationClip("BoardIn", 0.5f), new AnimationClip("BoardOut", 0.3f)));

        GameObject store = Inactive("Store");
        store.AddComponent<SolitaireSlotsStoreSingleton>();
        store.AddComponent<GoodsGranter>().Goods = new GoodsGranter.Good[0];

        GameObject player = Inactive("Player");
        player.AddComponent<PlayerSingleton>();
        player.AddComponent<CoinPurse>().StartingCoins = 1000;
        player.AddComponent<Appointments>().Entries = new Appointments.Appointment[0];
        player.AddComponent<Identity>();
        player.AddComponent<GenericDataStore>();
        player.AddComponent<PersistentGameState>();
        player.AddComponent<PlayerProgression>();
        player.AddComponent<PlayerStatistics>();
        player.AddComponent<SeenFlags>();
        player.AddComponent<FTUE>();
        player.AddComponent<RuntimeConfiguration>();
        player.AddComponent<RatingSchedule>();

        GameObject root = Inactive("Startup");
        Startup startup = root.AddComponent<Startup>();
        startup.SplashScene = SplashScene;
        startup.Persistence = root.AddComponent<GamePersistence>();
        startup.SceneLoader = root.AddComponent<AdditiveSceneLoader>();
        startup.SceneLoader.Scenes = new[] { CardSelectorScene, BoardScene };
        startup.ConfigIgnores = new string[0];
        root.AddComponent<TestGameServicesPlatform>();
        startup.OGAnalytics = root.AddComponent<AnalyticsInitializer>();
        // A private [SerializeField], which Unity fills from the scene.
        typeof(AnalyticsInitializer).GetField("_appConfiguration", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(startup.OGAnalytics, new AppConfiguration { GameId = 1, FlushIntervalSeconds = AnalyticsFlushIntervalSeconds });
        startup.GASystemTrackerPrefab = Engine.Prefab(new GameObject("GA_SystemTracker")).AddComponent<GA_SystemTracker>();

        GameObject switchObject = new GameObject("GameStateSwitch");
        switchObject.transform.parent = root.transform;
        startup.StateSwitch = switchObject.AddComponent<GameStateSwitch>();
        startup.StateSwitch.initialState = SplashScene;
        startup.StateSwitch.SceneViewAnalytics = root.AddComponent<GoogleAnalytics>();
        startup.StateSwitch.coinPurse = player.GetComponent<CoinPurse>();

        store.SetActive(true);
        player.SetActive(true);
        root.SetActive(true);
        return startup;
    }

    /// <summary>
    /// Steps frames until the first screen after the splash has transitioned in; its name, or null
    /// when none has after maxFrames.
    /// </summary>
    public static string RunUntilFirstScreen(Startup startup, int maxFrames)
    {
        string screen = null;
        startup.StateSwitch.ScreenTransitionInFinished += scene => screen = scene.name != SplashScene ? scene.name : screen;
        Engine.RunUntil(() => screen != null, maxFrames);
        return screen;
    }

    private static void BuildSplash()
    {
        GameObject bumper = Engine.Prefab(new GameObject("HapticsBumper"));
        bumper.AddComponent<Animation>().clip = new AnimationClip("Bumper", 1f);

        GameObject splash = Inactive(SplashScene);
        splash.AddComponent<Animation>();
        splash.AddComponent<DailyPlayerStatCounts>();
        splash.AddComponent<ScreenTransition>().TransitionInClip = new AnimationClip("SplashIn", 0.5f);
        SplashTransitioner transitioner = splash.AddComponent<SplashTransitioner>();
        transitioner.screenName = CardSelectorScene;
        transitioner.delaySeconds = 1f;
        transitioner.HapticsBumper = bumper;
        transitioner.PreBumper = new AnimationClip("PreBumper", 0.5f);
        Activate(splash);
    }

    private static void Screen(string name, AnimationClip inClip, AnimationClip outClip)
    {
        GameObject screen = Inactive(name);
        screen.AddComponent<Animation>();
        ScreenTransition transition = screen.AddComponent<ScreenTransition>();
        transition.TransitionInClip = inClip;
        transition.TransitionOutClip = outClip;
        Activate(screen);
    }

    private static GameObject Inactive(string name)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject;
    }

    /// <summary>
    /// SceneRoot comes last, as it hands the root on to the GameStateSwitch when it wakes.
    /// </summary>
    private static void Activate(GameObject screenRoot)
    {
        screenRoot.AddComponent<SceneRoot>();
        screenRoot.SetActive(true);
    }
}
