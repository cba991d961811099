using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

using AmplitudeNS.MiniJSON;

namespace ZenteNix.Unity.SSAPI {

	/// <summary>
	/// A request to the game's server, named by MethodName.
	/// </summary>
	public abstract class SSAPIRequest {
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public abstract string MethodName { get; }
		public abstract bool ExpectsData { get; }

		/// <summary>
		/// POSTs the parameters as JSON and waits for the answer, {"success", "error", "data"}, so
		/// OnResponse runs before this returns. A request that fails on the way is answered as an error.
		/// </summary>
		protected void Run(IDictionary parameters) {
			SSAPIResult result;
			try {
				HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, SSAPI.ServerUrl + MethodName) {
					Content = new StringContent(Json.Serialize(parameters), Encoding.UTF8, "application/json")
				};
				HttpResponseMessage response = client.Send(request);
				response.EnsureSuccessStatusCode();
				Dictionary<string, object> answer = (Dictionary<string, object>)Json.Deserialize(new StreamReader(response.Content.ReadAsStream()).ReadToEnd());
				result = new SSAPIResult {
					Success = answer["success"] is bool && (bool)answer["success"],
					Error = answer["error"] as string,
					Data = ExpectsData ? answer["data"] : null
				};
				if (result.Success && ExpectsData && result.Data == null) {
					result.Success = false;
					result.Error = "The answer to " + MethodName + " holds no data";
				}
			} catch (Exception e) {
				result = new SSAPIResult { Success = false, Error = e.Message };
			}
			OnResponse(result);
		}

		protected virtual void OnResponse(SSAPIResult result) {
		}
	}

}
