/*
 * Install data sent with each request, plus the base64 AES key for archive files.
 */
using System;

namespace ZenteNix.Analytics {

	[Serializable]
	public class ClientConfiguration {
		public string InstallId;
		public int InstallTs;

		public string ArchiveEncryptionKey;
	}

}
