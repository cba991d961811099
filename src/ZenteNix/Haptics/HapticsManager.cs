namespace ZenteNix.Haptics {

	/// <summary>
	/// Plays haptic effects by name on the device while haptics are enabled.
	/// </summary>
	public class HapticsManager {
		private static HapticsManager _instance = null;

		public static HapticsManager Instance {
			get {
				if (_instance == null) {
					_instance = new HapticsManager { HapticsEnabled = true };
				}

				return _instance;
			}
		}

		public bool HapticsEnabled { get; set; }

		public void PlayEffect(string effectName, float intensity) {
			if (HapticsEnabled) {
				HapticsDevice.PlayEffect(effectName, intensity);
			}
		}
	}

}
