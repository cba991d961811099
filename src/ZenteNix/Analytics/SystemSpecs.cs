using UnityEngine;

using System.Text.RegularExpressions;

namespace ZenteNix.Analytics {

	/// <summary>
	/// Facts about the device sent with each analytics request.
	/// </summary>
	public static class SystemSpecs {
		public static string Platform { get; private set; }
		public static string Device { get; private set; }
		public static string OsMajor { get; private set; }
		public static string OsMinor { get; private set; }
		public static string AndroidId { get; private set; }

		public static void Initialize() {
			Platform = Application.platform.ToString();
			Device = SystemInfo.deviceModel;

			// The first version number in the OS text, e.g. "Android OS 4.4.2 / API-19" or "iPhone OS 7.1".
			Match version = Regex.Match(SystemInfo.operatingSystem ?? string.Empty, @"(\d+)(?:\.(\d+))?");
			OsMajor = version.Success ? version.Groups[1].Value : null;
			OsMinor = version.Groups[2].Success ? version.Groups[2].Value : null;

			AndroidId = ( Application.platform == RuntimePlatform.Android ) ? SystemInfo.deviceUniqueIdentifier : null;
		}
	}

}
