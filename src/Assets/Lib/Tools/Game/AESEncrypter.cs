/*
 * Encrypts UTF-8 text with AES in CBC mode with PKCS7 padding and returns the result as Base64,
 * and Decrypt reverses that. Both methods build identical cipher settings from the key string, so
 * a text only decrypts with the same key that encrypted it.
 */
using UnityEngine;
using System.Security.Cryptography;

public class AESEncrypter : MonoBehaviour
{
	public static string EnCrypt(string text,string AesKey)
	{
		RijndaelManaged rijn = new RijndaelManaged();
		rijn.BlockSize = 128;
		rijn.KeySize = 128;
		rijn.Padding = PaddingMode.PKCS7;
		rijn.Mode = CipherMode.CBC;
		rijn.Key = System.Text.Encoding.UTF8.GetBytes(AesKey);
		rijn.IV = new byte[16];
		ICryptoTransform encryptor = rijn.CreateEncryptor();
		System.IO.MemoryStream mStream = new System.IO.MemoryStream();
		CryptoStream ctStream = new CryptoStream(mStream,encryptor,CryptoStreamMode.Write);
		byte[] toEncryptBytes = System.Text.Encoding.UTF8.GetBytes(text);
		ctStream.Write(toEncryptBytes,0,toEncryptBytes.Length);
		// Writes the final padded block; without it the last block would be missing from mStream.
		ctStream.FlushFinalBlock();
		byte[] encryptBytes = mStream.ToArray();
		return System.Convert.ToBase64String(encryptBytes);
		
	}
	
	public static string Decrypt(string cryptText, string AesKey)
	{
		RijndaelManaged rijn = new RijndaelManaged();
		rijn.BlockSize = 128;
		rijn.KeySize = 128;
		rijn.Padding = PaddingMode.PKCS7;
		rijn.Mode = CipherMode.CBC;
		rijn.Key = System.Text.Encoding.UTF8.GetBytes(AesKey);
		rijn.IV = new byte[16];
		ICryptoTransform decryptor = rijn.CreateDecryptor();
		byte[] encryptBytes = System.Convert.FromBase64String(cryptText);
		byte[] debase64Bytes = new byte[encryptBytes.Length];
		System.IO.MemoryStream mStream = new System.IO.MemoryStream(encryptBytes);
		CryptoStream ctStream = new CryptoStream(mStream, decryptor, CryptoStreamMode.Read);
		// PKCS7 plaintext is never longer than its ciphertext, so the buffer suffices; readCount
		// holds the real length after padding is removed.
		int readCount = ctStream.ReadAtLeast(debase64Bytes, debase64Bytes.Length, false);
		return System.Text.Encoding.UTF8.GetString(debase64Bytes, 0, readCount);
	}
}
