using System;
using System.Collections.Generic;

namespace ZenteNix.Unity.SSAPI {

	/// <summary>
	/// Calls to the game's server.
	/// </summary>
	public static class SSAPI {
		private static string serverUrl = Environment.GetEnvironmentVariable("SSAPI_URL");

		/// <summary>
		/// The server's address, ending in '/', from the SSAPI_URL setting; each request appends its MethodName.
		/// </summary>
		public static string ServerUrl {
			get { return serverUrl; }
			set { serverUrl = value; }
		}

		/// <summary>
		/// The variables describe the player, and the server may answer differently for each.
		/// </summary>
		public static void GetConfig(Action<GetConfigRequest.Result> callback, Dictionary<string, object> variables) {
			new GetConfigRequest { Callback = callback }.Run(variables);
		}
	}

}
