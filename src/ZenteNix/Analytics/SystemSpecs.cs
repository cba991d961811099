using System;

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
			throw new NotImplementedException();
		}
	}

}
