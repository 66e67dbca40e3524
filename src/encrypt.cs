using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace android_activate
{
	public static class encrypt
	{
		/// <summary>
		/// AES-encrypts text with a key derived from pass (PBKDF2, random salt), and returns the
		/// salt, the IV and the cipher text together as Base64.
		/// </summary>
		public static string EncryptString(string text, string pass)
		{
			byte[] salt = new byte[16];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(salt);
			}
			using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(pass, salt, 10000))
			using (Aes aes = Aes.Create())
			{
				aes.Key = kdf.GetBytes(32);
				aes.GenerateIV();
				using (MemoryStream ms = new MemoryStream())
				{
					ms.Write(salt, 0, salt.Length);
					ms.Write(aes.IV, 0, aes.IV.Length);
					using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
					{
						byte[] plain = Encoding.UTF8.GetBytes(text);
						cs.Write(plain, 0, plain.Length);
					}
					return Convert.ToBase64String(ms.ToArray());
				}
			}
		}
	}
}
