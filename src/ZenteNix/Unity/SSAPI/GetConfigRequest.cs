/*
 * Sends the GetConfig method with the given variables. On response, it copies the returned data
 * into a Result of string values and passes that to Callback. Callback must be set before the
 * response arrives, since it is invoked without a null check, even when the request failed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace ZenteNix.Unity.SSAPI {

	/// <summary>
	/// Fetches the configuration values for the player that the variables describe.
	/// </summary>
	public class GetConfigRequest : SSAPIRequest {
		public override string MethodName { get { return "GetConfig"; } }
		public override bool ExpectsData { get { return true; } }

		public Action<Result> Callback { get; set; }

		public void Run(Dictionary<string, object> variables) {
			Run((IDictionary)variables);
		}

		protected override void OnResponse(SSAPIResult result) {
			base.OnResponse(result);

			Result config = new Result { Success = result.Success, Error = result.Error, values = new Dictionary<string, string>() };
			IDictionary data = result.Data as IDictionary;
			if (data != null) {
				foreach (DictionaryEntry entry in data) {
					// Values are converted with the invariant culture, so 1.5 becomes "1.5" and
					// true becomes "True", forms that int.TryParse and bool.TryParse accept.
					config.values[(string)entry.Key] = Convert.ToString(entry.Value, CultureInfo.InvariantCulture);
				}
			}
			Callback(config);
		}

		public class Result {
			public bool Success { get; set; }
			public string Error { get; set; }
			public Dictionary<string, string> values { get; set; }
		}
	}

}
