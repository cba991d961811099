using System;

using UnityEngine;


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
		/// Starts the platform that is set, or else the device's; its Initialized is raised again
		/// from here.
		/// </summary>
		public void Initialize() {
			if (Platform == null) {
				Platform = DevicePlatform();
			}
			Platform.Initialized -= OnPlatformInitialized;
			Platform.Initialized += OnPlatformInitialized;
			Platform.Initialize();
		}
		
		/// <summary>
		/// Game Center on iOS; on Android, GameCircle on Amazon's devices and Google Play on the
		/// others; no services elsewhere.
		/// </summary>
		private static IGameServicesPlatform DevicePlatform() {
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				return new IOSPlatform();
			}
			if (Application.platform == RuntimePlatform.Android) {
				if (SystemInfo.deviceModel.StartsWith("Amazon")) {
					return new AmazonPlatform();
				}
				return new GooglePlayPlatform();
			}
			return new NullGameServicesPlatform();
		}
		
		private void OnPlatformInitialized(object sender, EventArgs e) {
			if (Initialized != null) {
				Initialized(this, e);
			}
		}
	}
}
