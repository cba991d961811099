namespace ZenteNix.Unity.SSAPI {

	public class SSAPIResult {
		public bool Success { get; set; }
		public string Error { get; set; }
	}

}
