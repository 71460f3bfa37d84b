using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace zaltanix.security {
	
	/// <summary>
	/// Output is Base64 of [32-byte salt][32-byte IV][ciphertext]. The key is derived per message
	/// from the passphrase and salt with PBKDF2.
	/// </summary>
	public static class StringCipher {
		// This constant is used to determine the keysize of the encryption algorithm in bits.
		// We divide this by 8 within the code below to get the equivalent number of bytes.
		private const int _keysize = 256;

		// This constant determines the number of iterations for the password bytes generation function.
		private const int _derivationIterations = 1000;

		public static string Encrypt (string plainText, string passPhrase) {
			// Salt and IV is randomly generated each time, but is preprended to encrypted cipher text
			// so that the same Salt and IV values can be used when decrypting.
			var saltStringBytes = Generate256BitsOfRandomEntropy();
			var ivStringBytes = Generate256BitsOfRandomEntropy();
			var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
			var password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, _derivationIterations);
			var keyBytes = password.GetBytes(_keysize / 8);
			using (var symmetricKey = new RijndaelManaged()) {
				// A 256-bit block size makes this Rijndael rather than AES, which allows only
				// 128-bit blocks. It also explains the 32-byte IV.
				symmetricKey.BlockSize = _keysize;
				symmetricKey.Mode = CipherMode.CBC;
				symmetricKey.Padding = PaddingMode.PKCS7;
				using (var encryptor = symmetricKey.CreateEncryptor(keyBytes, ivStringBytes)){
					using (var memoryStream = new MemoryStream()){
						using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write)){
							cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
							cryptoStream.FlushFinalBlock();
							
							// The salt and IV must come first, in this order, for Decrypt to split
							// them off.
							var cipherText = saltStringBytes;
							cipherText = cipherText.Concat(ivStringBytes).ToArray();
							cipherText = cipherText.Concat(memoryStream.ToArray()).ToArray();
							
							memoryStream.Close();
							cryptoStream.Close();
							
							return Convert.ToBase64String(cipherText);
						}
					}
				}
			}
		}

		/// <summary>
		/// Input shorter than 64 bytes leaves an empty ciphertext and fails in decryption. A wrong
		/// passphrase typically throws a padding error.
		/// </summary>
		public static string Decrypt (string cipherText, string passPhrase) {
			// Get the complete stream of bytes that represent:
			// [32 bytes of Salt] + [32 bytes of IV] + [n bytes of CipherText]
			var cipherTextBytesWithSaltAndIv = Convert.FromBase64String(cipherText);
			// Get the saltbytes by extracting the first 32 bytes from the supplied cipherText bytes.
			var saltStringBytes = cipherTextBytesWithSaltAndIv.Take(_keysize / 8).ToArray();
			// Get the IV bytes by extracting the next 32 bytes from the supplied cipherText bytes.
			var ivStringBytes = cipherTextBytesWithSaltAndIv.Skip(_keysize / 8).Take(_keysize / 8).ToArray();
			// Get the actual cipher text bytes by removing the first 64 bytes from the cipherText string.
			var cipherTextBytes = cipherTextBytesWithSaltAndIv.Skip((_keysize / 8) * 2).Take(cipherTextBytesWithSaltAndIv.Length - ((_keysize / 8) * 2)).ToArray();

			var password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, _derivationIterations);
			var keyBytes = password.GetBytes(_keysize / 8);
			using (var symmetricKey = new RijndaelManaged()) {
				symmetricKey.BlockSize = _keysize;
				symmetricKey.Mode = CipherMode.CBC;
				symmetricKey.Padding = PaddingMode.PKCS7;
				using (var decryptor = symmetricKey.CreateDecryptor(keyBytes, ivStringBytes)) {
					using (var memoryStream = new MemoryStream(cipherTextBytes)) {
						using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read)) {
							// The plaintext is never longer than the ciphertext, so this buffer
							// size is enough.
							var plainTextBytes = new byte[cipherTextBytes.Length];
							var decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
							
							memoryStream.Close();
							cryptoStream.Close();
							
							return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
						}
					}
				}
			}
		}

		private static byte[] Generate256BitsOfRandomEntropy () {
			var randomBytes = new byte[32]; 
			var rngCsp = new RNGCryptoServiceProvider();
			rngCsp.GetBytes(randomBytes);
			return randomBytes;
		}
	}
}
