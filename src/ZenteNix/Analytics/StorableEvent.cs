using System.Collections;

namespace ZenteNix.Analytics {

	/// <summary>
	/// An event captured with its session, time and index, to be sent later.
	/// </summary>
	public class StorableEvent {
		public SessionInfo Session { get; set; }
		public string EventName { get; set; }
		public float Value { get; set; }
		public IDictionary DataFields { get; set; }
		public int Timestamp { get; set; }
		public int EventIndex { get; set; }
	}

}
