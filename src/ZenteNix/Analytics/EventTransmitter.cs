/*
 * Sends each collection as its own AnalyticsRequest and raises TransmitCompleted once, after every
 * request has reported back, with the collections split into successful and failed sends. A
 * counter that starts at the collection count is decremented in each request's Completed handler,
 * and reaching zero raises the event. An empty collection raises it at once.
 */
using System;
using System.Collections.Generic;

namespace ZenteNix.Analytics {

	public class EventTransmitter {
		public event EventHandler TransmitCompleted = delegate { };
	
		public ICollection<EventCollection> Collections { get; set; }
		public Configuration Configuration { get; set; }

		public void Transmit(long sentTimestamp) {
			TransmitCompletedEventArgs result = new TransmitCompletedEventArgs();
			// Example: with 3 collections, TransmitCompleted fires on the third response, whatever
			// order the responses arrive in.
			int numRemaining = Collections.Count;
	
			if ( numRemaining == 0 ) { TransmitCompleted(this, result); }
	
			foreach ( EventCollection eachCollection in Collections ) {
				AnalyticsRequest request = new AnalyticsRequest {
					EventCollection = eachCollection,
					Configuration = Configuration,
					SentTimestamp = sentTimestamp
				};
	
				// Use a closure to close over the request when registering an event handler.
				request.Completed += (object sender, EventArgs e) => {
					AnalyticsRequest.ResultEventArgs requestResult = e as AnalyticsRequest.ResultEventArgs;
	
					// Arguments of another type still count toward completion but land in neither
					// list.
					if ( requestResult != null ) {
						if ( requestResult.Success ) {
							result.SuccessfulSends.Add(new TransmitCompletedEventArgs.SendEntry {
								Collection = request.EventCollection, Result = requestResult
							});
						} else {
							result.FailedSends.Add(new TransmitCompletedEventArgs.SendEntry {
								Collection = request.EventCollection, Result = requestResult
							});
						}
					}
					
					--numRemaining;
					if ( numRemaining == 0 ) {
						TransmitCompleted(this, result);
					}
				};
	
				// The handler is attached before Run, so a response that arrives during Run is
				// still counted.
				request.Run();
			}
		}

		/// <summary>
		/// Success and failure lists both start empty, so a subscriber can iterate them without
		/// null checks.
		/// </summary>
		public class TransmitCompletedEventArgs : EventArgs {
			public TransmitCompletedEventArgs() {
				SuccessfulSends = new List<SendEntry>();
				FailedSends = new List<SendEntry>();
			}

			public ICollection<SendEntry> SuccessfulSends { get; set; }
			public ICollection<SendEntry> FailedSends { get; set; }
			
			public class SendEntry {
				public EventCollection Collection { get; set; }
				public AnalyticsRequest.ResultEventArgs Result { get; set; }
			}
		}
	}

}
