/*
 * Encrypts a string with the RC4 stream cipher over its UTF-8 bytes and returns the result as
 * Base64; the same key schedule and keystream run once per call.
 */
using System;
using System.Text;

public class RC4Crypt
{
	// RC4 로 암호화한 UTF8 바이트를 Base64 로
	public static string EncryptRC4(string key, string text)
	{
		byte[] k = Encoding.UTF8.GetBytes(key);
		byte[] data = Encoding.UTF8.GetBytes(text);
		byte[] s = new byte[256];
		for (int i = 0; i < 256; i++)
			s[i] = (byte)i;
		for (int i = 0, j = 0; i < 256; i++)
		{
			// An empty key makes k.Length zero, so this modulo throws.
			j = (j + s[i] + k[i % k.Length]) & 255;
			byte t = s[i]; s[i] = s[j]; s[j] = t;
		}
		for (int n = 0, i = 0, j = 0; n < data.Length; n++)
		{
			i = (i + 1) & 255;
			j = (j + s[i]) & 255;
			byte t = s[i]; s[i] = s[j]; s[j] = t;
			data[n] ^= s[(s[i] + s[j]) & 255];
		}
		return Convert.ToBase64String(data);
	}
}
