using System;

namespace ZenteNix.Haptics {

	/// <summary>
	/// Plays haptic effects by name while haptics are enabled.
	/// </summary>
	public class HapticsManager {
		private static HapticsManager _instance = null;

		public static HapticsManager Instance {
			get {
				if (_instance == null) {
					_instance = new HapticsManager();
				}

				return _instance;
			}
		}

		public bool HapticsEnabled { get; set; }

		public void PlayEffect(string effectName, float intensity) {
			throw new NotImplementedException();
		}
	}

}
