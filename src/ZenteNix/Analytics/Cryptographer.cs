/*
 * Encrypts and decrypts with AES, for both byte arrays and strings. Strings go UTF-8 to ciphertext
 * to base64 on the way in, and the reverse on the way out. CreateManaged generates a random IV, so
 * a caller that decrypts must first set Algorithm.IV to the IV used for encryption, as
 * EventArchiver does. Null input or a null Algorithm yields null instead of throwing.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace ZenteNix.Analytics {
	public class Cryptographer {
		public SymmetricAlgorithm Algorithm { get; set; }

		public static Cryptographer CreateManaged(string base64Key, int blockSize) {
			AesManaged algorithm = new AesManaged();
			// The decoded key must be 16, 24 or 32 bytes long, or setting Key throws.
			algorithm.Key = Convert.FromBase64String(base64Key);
			// AES permits only a 128-bit block, so EventArchiver passes 128.
			algorithm.BlockSize = blockSize;
			algorithm.GenerateIV();
			
			return new Cryptographer { Algorithm = algorithm };
		}

		public string Encrypt(string unencrypted) {
			if ( unencrypted != null ) {
				byte[] bytes = Encrypt(Encoding.UTF8.GetBytes(unencrypted));
				return ( bytes != null ) ? Convert.ToBase64String(bytes) : null;
			} else {
				return null;
			}
		}

		public string Decrypt(string encrypted) {
			if ( encrypted != null ) {
				// Bad base64 throws FormatException here, and a wrong key or corrupt data
				// typically throws CryptographicException during decryption.
				// EventArchiver.ReadArchive catches both.
				byte[] decryptedBytes = Decrypt(Convert.FromBase64String(encrypted));
				return ( decryptedBytes != null ) ? Encoding.UTF8.GetString(decryptedBytes) : null;
			} else {
				return null;
			}
		}

		public byte[] Encrypt(byte[] buffer) {
			if ( buffer != null && Algorithm != null ) {
				return Transform(buffer, Algorithm.CreateEncryptor());
			} else {
				return null;
			}
		}

		public byte[] Decrypt(byte[] buffer) {
			if ( buffer != null && Algorithm != null ) {
				return Transform(buffer, Algorithm.CreateDecryptor());
			} else {
				return null;
			}
		}

		private static byte[] Transform(byte[] buffer, ICryptoTransform transform) {
			byte[] transformedBytes;
			
			using ( MemoryStream ms = new MemoryStream() ) {
				// Disposing the CryptoStream writes the final padded block, so it must close
				// before ms.ToArray reads the result.
				using ( CryptoStream writeStream = new CryptoStream(ms, transform, CryptoStreamMode.Write) ) {
					writeStream.Write(buffer, 0, buffer.Length);
				}

				ms.Flush();
				transformedBytes = ms.ToArray();
			}

			return transformedBytes;
		}
	}
}
