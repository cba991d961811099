using System;
using System.Collections.Generic;

namespace ZenteNix.Unity.SSAPI {

	/// <summary>
	/// Calls to the game's server.
	/// </summary>
	public static class SSAPI {
		/// <summary>
		/// The variables describe the player, and the server may answer differently for each.
		/// </summary>
		public static void GetConfig(Action<GetConfigRequest.Result> callback, Dictionary<string, object> variables) {
			throw new NotImplementedException();
		}
	}

}
