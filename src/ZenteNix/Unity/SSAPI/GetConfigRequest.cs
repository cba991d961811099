using System.Collections.Generic;

namespace ZenteNix.Unity.SSAPI {

	public class GetConfigRequest {
		public class Result {
			public bool Success { get; set; }
			public string Error { get; set; }
			public Dictionary<string, string> values { get; set; }
		}
	}

}
