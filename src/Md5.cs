/*
 * Returns the lowercase hex MD5 of a string's UTF-8 bytes, always 32 characters; null is hashed as
 * the empty string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

[Serializable]
public class Md5
{
	public static string Md5Sum(string strToEncrypt)
	{
		byte[] hashBytes = MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt == null ? string.Empty : strToEncrypt));
		StringBuilder hash = new StringBuilder(32);
		foreach (byte b in hashBytes)
			hash.Append(b.ToString("x2"));
		return hash.ToString();
	}
}
