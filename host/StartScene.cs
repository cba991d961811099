/*
 * Builds the game's first scene in code and registers a builder for each of the splash, card
 * selector and board scenes by name. Build adds the camera, then creates the Store, Player,
 * SocialNetwork and Startup objects inactive. It wires the Startup to persistence, the additive
 * scene loader, analytics, game services and a GameStateSwitch that starts on the splash, then
 * activates all of them at its end. Each scene builder follows the same steps: an inactive root,
 * its components and any fill, then a SceneRoot and activation. RunUntilFirstScreen needs Build
 * first, since it listens on the StateSwitch that Build creates.
 */
using System.Reflection;
using UnityEngine;
using ZenteNix.Analytics;
using ZenteNix.GameServices;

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
    /// <summary>
    /// Program also reads this value and runs that many seconds after the first screen, so one
    /// flush can pass.
    /// </summary>
    public const float AnalyticsFlushIntervalSeconds = 10f;

    public static Startup Build()
    {
        Engine.RegisterScene(SplashScene, BuildSplash);
        // The card selector gets no transition clips, so both of its ScreenTransition clips are
        // null.
        Engine.RegisterScene(CardSelectorScene, () => Screen(CardSelectorScene, null, null));
        // Only the board has a fill step: BoardDoobers adds its doober objects while the board
        // root is still inactive.
        Engine.RegisterScene(BoardScene, () => Screen(BoardScene, new AnimationClip("BoardIn", 0.5f), new AnimationClip("BoardOut", 0.3f), BoardDoobers));
        Engine.DefineLayer("FlyingDoober", 8);
        // Each resource path gets its own alias store holding zero entries.
        foreach (string resourceName in new[] { "GameServices/GooglePlayAliases", "GameServices/ITunesAliases" })
        {
            GameServicesAliasStore aliasStore = ScriptableObject.CreateInstance<GameServicesAliasStore>();
            aliasStore.Entries = new GameServicesAliasStore.Entry[0];
            Engine.RegisterResource(resourceName, aliasStore);
        }

        GameObject camera = new GameObject("Main Camera", typeof(Camera));
        // The MainCamera tag lets Camera.main find it, and z of -10 places it 10 units back from
        // the objects placed at z 0.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);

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

        // Built inactive like the Store and Player, and activated with them below.
        GameObject social = SocialNetwork();

        GameObject root = Inactive("Startup");
        Startup startup = root.AddComponent<Startup>();
        startup.SplashScene = SplashScene;
        startup.Persistence = root.AddComponent<GamePersistence>();
        startup.SceneLoader = root.AddComponent<AdditiveSceneLoader>();
        // AdditiveSceneLoader loads these in this order, then raises AllScenesLoaded a frame after
        // asking for all of them. The splash is not listed, since the switch starts on it.
        startup.SceneLoader.Scenes = new[] { CardSelectorScene, BoardScene };
        startup.ConfigIgnores = new string[0];
        startup.OGAnalytics = root.AddComponent<AnalyticsInitializer>();
        // A private [SerializeField], which Unity fills from the scene.
        typeof(AnalyticsInitializer).GetField("_appConfiguration", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(startup.OGAnalytics, new AppConfiguration { GameId = 1, FlushIntervalSeconds = AnalyticsFlushIntervalSeconds });
        // The tracker sits on its own prefab object rather than on the root.
        startup.GASystemTrackerPrefab = Engine.Prefab(new GameObject("GA_SystemTracker")).AddComponent<GA_SystemTracker>();
        startup.Heyzap = root.AddComponent<HeyZapInitializer>();
        // The desktop build plays with the test platform; a device's build starts the device's.
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            root.AddComponent<TestGameServicesPlatform>();
        }

        GameObject switchObject = new GameObject("GameStateSwitch");
        // Because it is parented under the inactive root, it stays inactive until the root is
        // activated at the end.
        switchObject.transform.parent = root.transform;
        startup.StateSwitch = switchObject.AddComponent<GameStateSwitch>();
        startup.StateSwitch.initialState = SplashScene;
        startup.StateSwitch.SceneViewAnalytics = root.AddComponent<GoogleAnalytics>();
        // The switch takes the Player object's purse, so the player must be built before this
        // line.
        startup.StateSwitch.coinPurse = player.GetComponent<CoinPurse>();

        // Activation order matters: the store, player and social components wake before the
        // Startup and its GameStateSwitch, which are activated last.
        store.SetActive(true);
        player.SetActive(true);
        social.SetActive(true);
        root.SetActive(true);
        return startup;
    }

    /// <summary>
    /// The social network object, left inactive: Facebook behind the SocialNetworkingManager, and
    /// the friend list that the leaderboard and the request card read.
    /// </summary>
    public static GameObject SocialNetwork()
    {
        GameObject social = Inactive("SocialNetwork");
        social.AddComponent<SocialNetworkSingleton>();
        social.AddComponent<FacebookIntegration>();
        FriendListManager friends = social.AddComponent<FriendListManager>();
        // The friend list talks to the SocialNetworkingManager on this same object.
        friends.socialNetwork = social.AddComponent<SocialNetworkingManager>();
        friends.SendCooldownHours = 24;
        friends.UseRequests = true;
        friends.RequestValue = 100;
        return social;
    }

    /// <summary>
    /// Steps frames until the first screen after the splash has transitioned in; its name, or null
    /// when none has after maxFrames.
    /// </summary>
    public static string RunUntilFirstScreen(Startup startup, int maxFrames)
    {
        string screen = null;
        // The splash's own transition-in leaves screen unchanged, so only the first other screen
        // to come in sets it, for example CardSelectorScene.
        startup.StateSwitch.ScreenTransitionInFinished += scene => screen = scene.name != SplashScene ? scene.name : screen;
        // Program passes 60 * 30 = 1800 as maxFrames, and screen stays null if no other screen has
        // come in by then.
        Engine.RunUntil(() => screen != null, maxFrames);
        return screen;
    }

    private static void BuildSplash()
    {
        // The bumper is a prefab handed to the transitioner, carrying a one-second clip.
        GameObject bumper = Engine.Prefab(new GameObject("HapticsBumper"));
        bumper.AddComponent<Animation>().clip = new AnimationClip("Bumper", 1f);

        GameObject splash = Inactive(SplashScene);
        splash.AddComponent<Animation>();
        splash.AddComponent<DailyPlayerStatCounts>();
        splash.AddComponent<ScreenTransition>().TransitionInClip = new AnimationClip("SplashIn", 0.5f);
        SplashTransitioner transitioner = splash.AddComponent<SplashTransitioner>();
        // The splash's transitioner is pointed at the card selector, with a one-second delay.
        transitioner.screenName = CardSelectorScene;
        transitioner.delaySeconds = 1f;
        transitioner.HapticsBumper = bumper;
        transitioner.PreBumper = new AnimationClip("PreBumper", 0.5f);
        Activate(splash);
    }

    private static void Screen(string name, AnimationClip inClip, AnimationClip outClip, System.Action<GameObject> fill = null)
    {
        GameObject screen = Inactive(name);
        screen.AddComponent<Animation>();
        ScreenTransition transition = screen.AddComponent<ScreenTransition>();
        transition.TransitionInClip = inClip;
        transition.TransitionOutClip = outClip;
        // The fill step runs while the root is inactive, so the components it adds wake along with
        // the root's own.
        if (fill != null)
        {
            fill(screen);
        }
        Activate(screen);
    }

    /// <summary>
    /// The board's coin doobers: launched from below the cards, gathered by touch within the screen's
    /// walls, flying to the purse's display at the top, which shows their coins as they arrive.
    /// </summary>
    private static void BoardDoobers(GameObject board)
    {
        GameObject doobers = Child(board, "Doobers", Vector3.zero);
        doobers.AddComponent<DooberManagerSingleton>();
        doobers.AddComponent<DooberManager>();
        doobers.AddComponent<TouchController>();
        // Four walls, each a BoxCollider2D of default size at the Bounds' origin.
        GameObject bounds = Child(doobers, "Bounds", Vector3.zero);
        bounds.AddComponent<DooberBoundsController>();
        foreach (string wall in new[] { "Top", "Bottom", "Right", "Left" })
        {
            Child(bounds, wall, Vector3.zero).AddComponent<BoxCollider2D>();
        }

        // The receiver is placed at y 4.5, near the top, while the launcher sits at y -1.
        Child(board, "CoinDooberReceiver", new Vector3(0, 4.5f, 0)).AddComponent<CoinDooberReceiver>();

        GameObject coin = Engine.Prefab(new GameObject("CoinDoober"));
        coin.AddComponent<Rigidbody2D>();
        // The collider radius matches CollectThreshold below, both 0.3.
        coin.AddComponent<CircleCollider2D>().radius = 0.3f;
        coin.AddComponent<SFXList>().clips = new[] { new AudioClip("collect", 0.3f) };
        CoinDooberBehaviour behaviour = coin.AddComponent<CoinDooberBehaviour>();
        behaviour.SecondsAlive = 1.5f;
        behaviour.CollectThreshold = 0.3f;

        GameObject launcher = Child(board, "DooberLauncher", new Vector3(0, -1, 0));
        DooberShellData shell = launcher.AddComponent<DooberShellData>();
        shell.doobers = new[] { coin };
        shell.positionVariance = new Vector3(0.5f, 0.5f, 0);
        shell.arcLength = 30;
        shell.muzzleDirection = Vector2.up;
        shell.initialVeclocity = 300;
        DooberMagazineMapping magazine = launcher.AddComponent<DooberMagazineMapping>();
        // The magazine maps the Coin doober type to this one shell.
        magazine.dooberShells.Add(new DooberMagazineMapping.DooberShellEntry { type = DooberMagazineMapping.DooberType.Coin, shellData = shell });
        launcher.AddComponent<DooberLauncher>().magazine = magazine;
    }

    private static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        // The parent is set first, so the local position below is relative to it.
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        return child;
    }

    private static GameObject Inactive(string name)
    {
        GameObject gameObject = new GameObject(name);
        // A new GameObject starts active, so it is deactivated before components are added to hold
        // their Awake until SetActive(true).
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
