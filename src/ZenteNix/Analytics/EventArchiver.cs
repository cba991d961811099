/*
 * Keeps event collections as encrypted files under the persistent data path until a send succeeds.
 * Write stores one collection per file, named by session id followed by the index of its first
 * event. The file has two lines: the base64 IV, then the base64 ciphertext of the session JSON
 * line followed by one JSON line per event. ReadAll decrypts every file in the directory with the
 * key from ClientConfiguration and deletes files that cannot be parsed. Delete looks for files by
 * each event's index, so it removes every file whose first event belongs to the given collection.
 */
using UnityEngine;

using AmplitudeNS.MiniJSON;
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace ZenteNix.Analytics {

	public static class EventArchiver {
		private static readonly string ARCHIVE_DIRECTORY = Path.Combine(Application.persistentDataPath, "event_archives");
		private static readonly int ARCHIVE_ENCRYPTION_BLOCK_SIZE = 128;

		/// <summary>
		/// A missing directory gives an empty sequence, so ReadAll returns an empty list.
		/// </summary>
		private static IEnumerable<string> AllArchiveFiles { get {
			return Directory.Exists(ARCHIVE_DIRECTORY) ? Directory.GetFiles(ARCHIVE_DIRECTORY) : new string[0];
		}}

		public static ICollection<EventCollection> ReadAll(Configuration config) {
			List<EventCollection> collections = new List<EventCollection>();
			foreach ( string file in AllArchiveFiles ) {
				EventCollection collection = ReadArchive(file, config);
				if ( collection != null ) { collections.Add(collection); }
			}

			return collections;
		}

		public static void Write(EventCollection collection, Configuration config) {
			// Example: session "abc" whose first event has event_idx 7 is written to
			// event_archives/abc7. Writing another collection with the same session and first
			// index replaces that file.
			string path = GetEventCollectionPath(collection);
			IEnumerable<string> lines = new [] { Json.Serialize(collection.Session.ToJson()) }.Concat(
				collection.Events.Select(x => Json.Serialize(x))
			);
			string unencryptedData = String.Join("\n", lines.ToArray());

			try {
				// Create the parent directory if it doesn't exist.
				Directory.CreateDirectory(new FileInfo(path).DirectoryName);

				// Encrypt the string and write it to disk.
				Cryptographer cryptographer = Cryptographer.CreateManaged(config.ClientConfiguration.ArchiveEncryptionKey, ARCHIVE_ENCRYPTION_BLOCK_SIZE);
				// Each write gets a fresh IV, stored in plain text as the first line so
				// ReadArchive can restore it.
				string initVector = Convert.ToBase64String(cryptographer.Algorithm.IV);
				if ( config.AppConfiguration.DebugMode ) { Debug.Log("Writing archive file [" + path + "]\n" + unencryptedData); }
				File.WriteAllText(path, initVector + "\n" + cryptographer.Encrypt(unencryptedData));
			} catch ( Exception e ) {
				// Any failure is logged and the events are not archived.
				Debug.LogException(e);
			}
		}

		/// <summary>
		/// A collection merged from several archives holds the first event of each file, so every
		/// matching file is removed. Events that are not dictionaries, or have no index, are
		/// skipped.
		/// </summary>
		public static void Delete(EventCollection collection) {
			foreach ( object eventBase in collection.Events ) {
				IDictionary eventDict = eventBase as IDictionary;
				
				if ( eventDict != null ) {
					object eventIndexObj = eventDict["event_idx"];
	
					if ( eventIndexObj != null ) {
						// Convert.ToInt32 accepts both the boxed int set by EventQueue and the
						// numeric type a deserialized file gives back.
						string eventPath = GetSessionAndIndexPath(collection.Session.SessionId, Convert.ToInt32(eventIndexObj));
						if ( File.Exists(eventPath) ) {
							File.Delete(eventPath);
						}
					}
				}
			}
		}
		
		private static string GetEventCollectionPath(EventCollection collection) {
			// Returns null for an empty collection, and Path.Combine on a null path makes Write's
			// FileInfo throw, so the write is skipped and logged inside the catch.
			if ( collection != null && collection.Events.Count > 0 ) {
				IDictionary firstEvent = collection.Events[0] as IDictionary;
	
				if ( firstEvent != null ) {
					object eventIndexObj = firstEvent["event_idx"];
	
					if ( eventIndexObj != null ) {
						return GetSessionAndIndexPath(collection.Session.SessionId, Convert.ToInt32(eventIndexObj));
					}
				}
			}
	
			return null;
		}
	
		private static string GetSessionAndIndexPath(string sessionId, int eventIndex) {
			return Path.Combine(ARCHIVE_DIRECTORY, sessionId + eventIndex);
		}

		/// <summary>
		/// Read errors of the IO, access or security kind are logged and the file is kept for a
		/// later attempt. Any other exception propagates out of ReadAll.
		/// </summary>
		private static EventCollection ReadArchive(string archivePath, Configuration config) {
			if ( File.Exists(archivePath) ) {
				string encryptedData;

				try {
					encryptedData = File.ReadAllText(archivePath);
				} catch ( Exception e ) {
					if ( e is IOException || e is UnauthorizedAccessException || e is System.Security.SecurityException ) {
						Debug.LogException(e);
						return null;
					} else {
						throw;
					}
				}

				// Base64 text never contains a newline, so a well-formed file splits into exactly
				// the IV line and the ciphertext line.
				string[] lines = encryptedData.Split('\n');
				// A file that does not have exactly two lines, or cannot be read back, is deleted.
				if ( lines.Length == 2 ) {
					// The random IV that CreateManaged generates is replaced below by the IV
					// stored in the file.
					Cryptographer cryptographer = Cryptographer.CreateManaged(config.ClientConfiguration.ArchiveEncryptionKey, ARCHIVE_ENCRYPTION_BLOCK_SIZE);

					string decryptedData;
					try {
						cryptographer.Algorithm.IV = Convert.FromBase64String(lines[0]);
						decryptedData = cryptographer.Decrypt(lines[1]);
					} catch ( Exception e ) {
						// A file that fails to decode with the current key can never be read, so
						// it is deleted rather than retried.
						if ( e is CryptographicException || e is FormatException ) {
							Debug.LogWarning("Error reading archived events: " + e.Message);
							File.Delete(archivePath);
							return null;
						} else {
							throw;
						}
					}

					// A null result means the session line did not parse.
					EventCollection collection = DeserializeEventCollection(decryptedData);
					if ( collection == null ) { File.Delete(archivePath); }
					return collection;
				}
				File.Delete(archivePath);
			}

			return null;
		}

		/// <summary>
		/// The first line must yield a session, or the result is null. Each later line is parsed on
		/// its own; a line that throws is logged and dropped while the others are kept.
		/// </summary>
		private static EventCollection DeserializeEventCollection(string serialized) {
			string[] lines = serialized.Split('\n');

			if ( lines.Length > 0 ) {
				SessionInfo session = null;
				
				try {
					session = SessionInfo.FromJson(Json.Deserialize(lines[0]));
				} catch ( Exception e ) {
					Debug.LogException(e);
				}
					
				if ( session != null ) {
					EventCollection collection = new EventCollection { Session = session };

					for ( int i = 1; i < lines.Length; ++i ) {
						try {
							collection.Events.Add(Json.Deserialize(lines[i]));
						} catch ( Exception e ) {
							Debug.LogException(e);
						}
					}

					return collection;
				}
			}

			return null;
		}
	}

}
