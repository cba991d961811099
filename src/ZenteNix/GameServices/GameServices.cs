using System;


namespace ZenteNix.GameServices
{
	/// <summary>
	/// Front of the active game services platform.
	/// </summary>
	public class GameServices
	{
		private static GameServices _instance = null;
		
		public static GameServices Instance {
			get {
				if (_instance == null) {
					_instance = new GameServices();
				}
				
				return _instance;
			}
		}
		
		/// <summary>
		/// Raised with this as the sender and GameServicesInitializedEventArgs.
		/// </summary>
		public event EventHandler Initialized;
		
		
		public GameServices() {}
		
		
		public IGameServicesPlatform Platform { get; set; }
		
		public bool Ready {
			get { return Platform != null && Platform.Ready; }
		}
		
		/// <summary>
		/// Starts the platform that is set; its Initialized is raised again from here.
		/// </summary>
		public void Initialize() {
			Platform.Initialized -= OnPlatformInitialized;
			Platform.Initialized += OnPlatformInitialized;
			Platform.Initialize();
		}
		
		private void OnPlatformInitialized(object sender, EventArgs e) {
			if (Initialized != null) {
				Initialized(this, e);
			}
		}
	}
}
