/*
 * Encrypts text with AES-CBC under a key that is the SHA-256 of the given string, puts the fresh
 * random IV ahead of the ciphertext and Base64-encodes the result. Decrypt splits the first 16
 * bytes back off as the IV, so it only reads lines that Encrypt produced with the same key string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DorlaNex
{
	public static class Security
	{
		public static string Encrypt (string strText, string strKey)
		{
			using (Aes aes = CreateAes (strKey))
			{
				byte[] iv = aes.IV;
				byte[] cipher = aes.EncryptCbc (Encoding.UTF8.GetBytes (strText), iv);
				byte[] line = new byte[iv.Length + cipher.Length];
				iv.CopyTo (line, 0);
				cipher.CopyTo (line, iv.Length);
				return Convert.ToBase64String (line);
			}
		}

		public static string Decrypt (string strLine, string strKey)
		{
			byte[] line = Convert.FromBase64String (strLine);
			using (Aes aes = CreateAes (strKey))
			{
				byte[] iv = line.AsSpan (0, 16).ToArray ();
				return Encoding.UTF8.GetString (aes.DecryptCbc (line.AsSpan (16), iv));
			}
		}

		static Aes CreateAes (string strKey)
		{
			Aes aes = Aes.Create ();
			aes.Key = SHA256.HashData (Encoding.UTF8.GetBytes (strKey));
			return aes;
		}
	}
}
