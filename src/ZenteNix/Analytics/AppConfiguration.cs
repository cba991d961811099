/*
 * Per-app analytics settings. The three switches start on, and AnalyticsInitializer then
 * overwrites them from runtime configuration.
 */
using System;

namespace ZenteNix.Analytics {

	[Serializable]
	public class AppConfiguration {
		public bool Enabled { get; set; }
		public bool TransmitEnabled { get; set; }
		public bool ArchiveEnabled { get; set; }

		public int GameId;
		public bool DebugMode;
		/// <summary>
		/// The delay, in seconds, between flushes in AnalyticsInitializer's loop.
		/// </summary>
		public float FlushIntervalSeconds = 10;

		public AppConfiguration() {
			Enabled = TransmitEnabled = ArchiveEnabled = true;
		}
	}

}
