/*
 * Sends one event collection as a "WriteLog" request through the SSAPI base class and expects no
 * data in reply. Run builds a JSON dictionary from the configuration, the collection's session and
 * events, and device specs, then hands it to the base Run. When a response arrives, OnResponse
 * raises Completed with the success flag and the raw result. Configuration and EventCollection
 * must be set before Run.
 */
using ZenteNix.Unity.SSAPI;

using UnityEngine;

using AmplitudeNS.MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZenteNix.Analytics {

	public class AnalyticsRequest : SSAPIRequest {
		/// <summary>
		/// Starting with an empty delegate lets Completed be raised without a null check when no
		/// one has subscribed.
		/// </summary>
		public event EventHandler Completed = delegate { };

		public override string MethodName { get { return "WriteLog"; } }
		public override bool ExpectsData { get { return false; } }

		public Configuration Configuration { get; set; }
		public EventCollection EventCollection { get; set; }
		/// <summary>
		/// Seconds since the Unix epoch, set by EventTransmitter; it is the same for every request
		/// in one transmit.
		/// </summary>
		public long SentTimestamp { get; set; }

		public void Run() {
			// Build JSON.
			IDictionary json = new Dictionary<string, object> {
				{ "game_id", Configuration.AppConfiguration.GameId },
				{ "sent_ts", SentTimestamp },
				{ "session_id", EventCollection.Session.SessionId },
				{ "experiments", EventCollection.Session.Experiments },
				{ "user", new Dictionary<string, object> {
					{ "install_id", Configuration.ClientConfiguration.InstallId },
					{ "install_ts", Configuration.ClientConfiguration.InstallTs },
					{ "build", EventCollection.Session.ClientVersion },
					{ "platform", SystemSpecs.Platform },
					{ "device", SystemSpecs.Device },
					{ "os_major", SystemSpecs.OsMajor },
					{ "os_minor", SystemSpecs.OsMinor },
					{ "android_id", SystemSpecs.AndroidId }
				}},
				{ "events", EventCollection.Events }
			};

			if ( Configuration.AppConfiguration.DebugMode ) {
				Debug.Log("Sending OG Analytics Request:\n" + Json.Serialize(json));
			}

			Run(json);
		}

		protected override void OnResponse(SSAPIResult result) {
			base.OnResponse(result);

			if ( Configuration.AppConfiguration.DebugMode ) {
				Debug.Log("Received OG Analytics Response:\n" + result);
			}

			// Raised after the base handler has run. EventTransmitter counts this call to decide
			// when its whole batch has finished.
			Completed(this, new ResultEventArgs { Success = result.Success, Result = result });
		}

		/// <summary>
		/// EventTransmitter reads Success to put the sent collection in either its successful or
		/// its failed list.
		/// </summary>
		public class ResultEventArgs : EventArgs {
			public bool Success { get; set; }
			public SSAPIResult Result { get; set; }
		}
	}

}
