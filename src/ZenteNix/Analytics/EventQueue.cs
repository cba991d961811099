/*
 * Buffers events by session in memory, and on each Flush archives them and, when the device is
 * online, sends them. Enqueue builds an event dictionary and appends it to the pending collection
 * for its session id. Flush takes and clears the pending list and writes each collection through
 * EventArchiver if archiving is on. Archived collections are reloaded only on the flush where
 * reachability goes from none to some. Pending and reloaded collections are merged by session
 * before sending, and an archive file is deleted only after a successful send. Configuration must
 * be set before Enqueue or Flush.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZenteNix.Analytics {

	public class EventQueue {
		public Configuration Configuration { get; set; }
		
		private ICollection<EventCollection> _pendingEvents = new List<EventCollection>();

		/// <summary>
		/// Starting false makes the first online flush reload archives left from earlier runs.
		/// </summary>
		private bool _lastKnownInternetReachable = false;

		private static readonly DateTime UTC_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Whole seconds since the Unix epoch in UTC, truncated toward zero.
		/// </summary>
		public static long UtcNowTS { get {
			return (int)(DateTime.UtcNow - UTC_EPOCH).TotalSeconds;
		}}

		/// <summary>
		/// Matching sessions only by SessionId lets sessions read back from archives, which are
		/// separate objects, group with the live session that has the same id.
		/// </summary>
		private class SessionComparer : IEqualityComparer<SessionInfo> {
			public bool Equals(SessionInfo first, SessionInfo second) {
				return first.SessionId == second.SessionId;
			}

			public int GetHashCode(SessionInfo session) {
				return session.SessionId.GetHashCode();
			}
		}

		public void Enqueue(SessionInfo session, string eventName, float value, IDictionary dataFields) {
			// Post-increment: a session whose counter is 5 gives this event index 5 and moves to
			// 6. The index also names the archive file.
			Enqueue(session, eventName, value, dataFields, UtcNowTS, session.NextEventIdx++);
		}

		public void Enqueue(SessionInfo session, string eventName, float value, IDictionary dataFields, long timestamp, int eventIndex) {
			// When analytics is disabled, the event is dropped and nothing is queued.
			if ( !Configuration.AppConfiguration.Enabled ) { return; }

			IDictionary eventData = new Dictionary<string, object> {
				{ "event_ts", timestamp },
				{ "event_idx", eventIndex },
				{ "event_key", eventName },
				{ "event_client_id", Guid.NewGuid().ToString() },
				{ "value", value },
				{ "event_data", dataFields }
			};

			EventCollection collection = _pendingEvents.FirstOrDefault(x => x.Session.SessionId == session.SessionId);
			if ( collection == null ) {
				collection = new EventCollection { Session = session };
				_pendingEvents.Add(collection);
			}

			collection.Events.Add(eventData);
		}

		public void Flush() {
			if ( !Configuration.AppConfiguration.Enabled ) { return; }

			List<EventCollection> collectionsToTransmit = new List<EventCollection>();

			bool internetReachable = false;
			if ( Configuration.AppConfiguration.TransmitEnabled ) {
				// This is checked only when transmission is on; otherwise internetReachable stays
				// false, nothing is sent and the last known state is left unchanged.
				internetReachable = Application.internetReachability != NetworkReachability.NotReachable;
				if ( internetReachable && !_lastKnownInternetReachable ) {
					// Transition from no connection to connection: Add archived events to the transmit list.
					collectionsToTransmit.AddRange(EventArchiver.ReadAll(Configuration));
				}
				_lastKnownInternetReachable = internetReachable;
			}

			// Copying and clearing makes the next Enqueue start new collections, while the copy is
			// what gets archived and sent.
			List<EventCollection> latestCollections = new List<EventCollection>(_pendingEvents);
			_pendingEvents.Clear();

			if ( Configuration.AppConfiguration.ArchiveEnabled ) {
				foreach ( EventCollection collection in latestCollections ) {
					EventArchiver.Write(collection, Configuration);
				}
			}

			// Offline with archiving off, this flush's events are lost.
			if ( internetReachable ) {
				collectionsToTransmit.AddRange(latestCollections);
				Transmit(ReduceEventCollections(collectionsToTransmit));
			}
		}

		/// <summary>
		/// Example: an archived collection for session A holding events 0 to 2 and a pending one
		/// for A holding 3 and 4 become one collection of five events. It uses the session object
		/// of the first collection in the group, the archived one, because archives are added
		/// first.
		/// </summary>
		private ICollection<EventCollection> ReduceEventCollections(IEnumerable<EventCollection> collections) {
			var reduced = collections.GroupBy(
				collection => collection.Session,
				collection => collection,
				(session, matchingCollections) => new EventCollection {
					Session = session, Events = matchingCollections.SelectMany(x => x.Events).ToList()
				}, new SessionComparer()
			);

			return reduced.ToList();
		}

		/// <summary>
		/// Failed sends keep their archive files, which are reloaded on the next change from
		/// offline to online.
		/// </summary>
		private void Transmit(ICollection<EventCollection> collections) {
			EventTransmitter transmitter = new EventTransmitter { Collections = collections, Configuration = Configuration };
			transmitter.TransmitCompleted += (sender, e) => {
				EventTransmitter.TransmitCompletedEventArgs args = e as EventTransmitter.TransmitCompletedEventArgs;
				
				if ( args != null ) {
					foreach ( EventTransmitter.TransmitCompletedEventArgs.SendEntry entry in args.SuccessfulSends ) {
						if ( Configuration.AppConfiguration.DebugMode ) {
							Debug.Log("Succeeded in sending event collection:\n" + entry.Collection);
						}
						EventArchiver.Delete(entry.Collection);
					}
					
					foreach ( EventTransmitter.TransmitCompletedEventArgs.SendEntry entry in args.FailedSends ) {
						if ( Configuration.AppConfiguration.DebugMode ) {
							Debug.Log("Failed to send event collection: " + entry.Result.Result.Error + "\n" + entry.Collection);
						}
					}
				}
			};
			// Every request in this transmit carries the same sent timestamp.
			transmitter.Transmit(UtcNowTS);
		}
	}

}
