// Stand-in for the runtime library's keys and ciphers (GeneXus.Encryption), written from the module's callers.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GeneXus.Encryption
{
	public static class Crypto
	{
		static readonly string processKey = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));

		/// <summary>GX_SERVER_KEY, else a key made once for this process.</summary>
		public static string GetServerKey()
		{
			string key = Environment.GetEnvironmentVariable("GX_SERVER_KEY");
			return string.IsNullOrEmpty(key) ? processKey : key;
		}

		/// <summary>A new random key.</summary>
		public static string GetEncryptionKey()
		{
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
		}

		static byte[] KeyBytes(string key)
		{
			return SHA256.HashData(Encoding.UTF8.GetBytes(key ?? ""));
		}

		/// <summary>AES with a random IV, as base64 text.</summary>
		public static string Encrypt64(string text, string key)
		{
			using Aes aes = Aes.Create();
			aes.Key = KeyBytes(key);
			byte[] plain = Encoding.UTF8.GetBytes(text ?? "");
			byte[] cipher = aes.EncryptCbc(plain, aes.IV);
			byte[] all = new byte[aes.IV.Length + cipher.Length];
			aes.IV.CopyTo(all, 0);
			cipher.CopyTo(all, aes.IV.Length);
			return Convert.ToBase64String(all);
		}

		/// <summary>The text of <see cref="Encrypt64"/>, or "" when it cannot be read with the key.</summary>
		public static string Decrypt64(string text, string key)
		{
			try
			{
				byte[] all = Convert.FromBase64String(text ?? "");
				using Aes aes = Aes.Create();
				aes.Key = KeyBytes(key);
				return Encoding.UTF8.GetString(aes.DecryptCbc(all.AsSpan(16).ToArray(), all.AsSpan(0, 16).ToArray()));
			}
			catch (Exception e) when (e is FormatException || e is CryptographicException || e is ArgumentException)
			{
				return "";
			}
		}
	}
}
