using System;
using System.Collections;

namespace ZenteNix.Unity.SSAPI {

	/// <summary>
	/// A request to the game's server, named by MethodName.
	/// </summary>
	public abstract class SSAPIRequest {
		public abstract string MethodName { get; }
		public abstract bool ExpectsData { get; }

		protected void Run(IDictionary parameters) {
			throw new NotImplementedException();
		}

		protected virtual void OnResponse(SSAPIResult result) {
			throw new NotImplementedException();
		}
	}

}
