/*
 * Groups one session's events, starting with an empty list. ToString gives the session JSON line
 * and then one JSON line per event. Session must be set first.
 */
using AmplitudeNS.MiniJSON;
using System.Collections.Generic;
using System.Linq;

namespace ZenteNix.Analytics {

	public class EventCollection {
		public SessionInfo Session { get; set; }
		public IList<object> Events { get; set; }

		public EventCollection() {
			Events = new List<object>();
		}

		public override string ToString() {
			return Json.Serialize(Session.ToJson()) + "\n" + string.Join("\n", Events.Select(x => Json.Serialize(x)).ToArray());
		}
	}

}
