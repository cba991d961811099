/*
 * Reads three analytics switches from runtime configuration into the serialized app settings,
 * builds a Configuration holding install identity and an archive key, and passes it to the
 * analytics manager along with experiment variants and the bundle version. It then starts a
 * coroutine that flushes at the configured interval. The archive key is made once and kept in the
 * player data store, so later launches can decrypt archives written earlier. Each call to
 * Initialize starts another flush loop.
 */
using UnityEngine;

using System;
using System.Collections;

using System.Security.Cryptography;

namespace ZenteNix.Analytics {

	public class AnalyticsInitializer : MonoBehaviour {
		[SerializeField]
		private AppConfiguration _appConfiguration;

		private static readonly int ARCHIVE_ENCRYPTION_KEY_SIZE_BYTES = 16;

		/// <summary>
		/// A null, empty or non-string stored value produces a new key. Sixteen random bytes encode
		/// to a 24-character base64 string, which Cryptographer.CreateManaged decodes back into a
		/// 128-bit AES key. The key is saved before it is returned, so every later read returns the
		/// same key.
		/// </summary>
		private string ArchiveEncryptionKey {
			get {
				string encryptionKey = PlayerSingleton.Get<GenericDataStore>().GetData("archive_encryption_key") as string;
				if ( String.IsNullOrEmpty(encryptionKey) ) {
					RNGCryptoServiceProvider rngCsp = new RNGCryptoServiceProvider();
					byte[] keyBytes = new byte[ARCHIVE_ENCRYPTION_KEY_SIZE_BYTES];
					rngCsp.GetBytes(keyBytes);
					
					encryptionKey = Convert.ToBase64String(keyBytes);
					PlayerSingleton.Get<GenericDataStore>().SetData("archive_encryption_key", encryptionKey);
				}

				return encryptionKey;
			}
		}

		public void Initialize() {
			RuntimeConfiguration runtimeConfig = PlayerSingleton.Get<RuntimeConfiguration>();
			_appConfiguration.Enabled = runtimeConfig.GetBoolValue("Gambit.Enabled", true);
			_appConfiguration.TransmitEnabled = runtimeConfig.GetBoolValue("Gambit.TransmitEnabled", true);
			_appConfiguration.ArchiveEnabled = runtimeConfig.GetBoolValue("Gambit.ArchiveEnabled", true);

			Configuration config = new Configuration {
				AppConfiguration = _appConfiguration,
				ClientConfiguration = new ClientConfiguration {
					InstallId = PlayerSingleton.Get<Identity>().InstallId,
					InstallTs = (int)PlayerSingleton.Get<PlayerStatistics>().InstallDateUnix,
					ArchiveEncryptionKey = ArchiveEncryptionKey
				}
			};
			AnalyticsManager.Instance.Initialize(config, Experiments.GetAllVariants() as IDictionary, CurrentBundleVersion.version);

			// The loop flushes at once and then waits FlushIntervalSeconds between flushes. It
			// runs until the coroutine is stopped or this object is destroyed.
			StartCoroutine(FlushLoop(_appConfiguration.FlushIntervalSeconds));
		}

		private IEnumerator FlushLoop(float interval) {
			while ( true ) {
				AnalyticsManager.Instance.Flush();
				yield return new WaitForSeconds(interval);
			}
		}
	}

}
