/*
 * Identifies an analytics session and hands out its event indices. ToJson and FromJson carry only
 * the id, build and experiments, which form the first line of each archive file. A session read
 * back therefore gets StartTime set to the read time and NextEventIdx set to 0. FromJson returns
 * null for input that is not a dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZenteNix.Analytics {

	public class SessionInfo {
		public string SessionId { get; set; }
		public DateTime StartTime { get; set; }
		public string ClientVersion { get; set; }
		public IDictionary Experiments { get; set; }
		/// <summary>
		/// EventQueue.Enqueue increments this counter for each event; it is not written to
		/// archives.
		/// </summary>
		public int NextEventIdx { get; set; }

		public static SessionInfo FromJson(object json) {
			SessionInfo sessionInfo = null;
			
			IDictionary jsonDict = json as IDictionary;
			if ( jsonDict != null ) {
				sessionInfo = new SessionInfo {
					SessionId = jsonDict["session_id"] as string,
					ClientVersion = jsonDict["build"] as string,
					Experiments = jsonDict["experiments"] as IDictionary
				};
			}

			return sessionInfo;
		}

		public object ToJson() {
			return new Dictionary<string, object> {
				{ "session_id", SessionId },
				{ "build", ClientVersion },
				{ "experiments", Experiments }
			};
		}

		public SessionInfo() {
			StartTime = DateTime.UtcNow;
		}
	}

}
