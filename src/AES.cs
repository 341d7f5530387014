using System;
using System.Security.Cryptography;
using System.Text;

// Rijndael-256 블록은 .NET 에 없으므로 AES(128 블록)를 쓴다:
// 키는 key 문자열의 UTF8 바이트를 32바이트로, IV 는 iv 문자열을 16바이트로 (0 채움/자름)
public class AES
{
	static Aes Create(string key, string iv)
	{
		Aes aes = Aes.Create();
		aes.Key = Fit(key, 32);
		aes.IV = Fit(iv, 16);
		return aes;
	}

	static byte[] Fit(string s, int size)
	{
		byte[] b = new byte[size];
		byte[] src = Encoding.UTF8.GetBytes(s);
		Array.Copy(src, b, Math.Min(size, src.Length));
		return b;
	}

	public static string EncryptRJ256(string key, string iv, string text)
	{
		using (Aes aes = Create(key, iv))
		{
			byte[] data = Encoding.UTF8.GetBytes(text);
			return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
		}
	}

	public static string DecryptRJ256(string key, string iv, string text)
	{
		using (Aes aes = Create(key, iv))
		{
			byte[] data = Convert.FromBase64String(text);
			return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
		}
	}
}
