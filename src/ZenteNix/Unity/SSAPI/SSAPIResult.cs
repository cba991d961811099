/*
 * Carries a server call's outcome from SSAPIRequest.Run to OnResponse; Data is null unless the
 * request expects data.
 */
namespace ZenteNix.Unity.SSAPI {

	public class SSAPIResult {
		public bool Success { get; set; }
		public string Error { get; set; }
		public object Data { get; set; }

		public override string ToString() {
			return Success ? "success" : "error: " + Error;
		}
	}

}
