/*
 * Encrypts and decrypts strings with DES, using an 8-byte key and IV derived from a secret string.
 * Crypt returns Base64 text, and Decrypt reverses it only when given the same secret.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public class KeyChainCrypto
{
	/// <summary>
	/// The key takes the secret's first eight UTF-8 bytes and repeats the last byte when the secret
	/// is shorter. The IV takes the bytes in reverse order and repeats the first byte. For "abc"
	/// the key is a,b,c,c,c,c,c,c and the IV is c,b,a,a,a,a,a,a. The secret must not be empty,
	/// because indexing an empty array throws.
	/// </summary>
	private static void GetKeys(string secret, out byte[] key, out byte[] iv)
	{
		byte[]	secretBytes	= Encoding.UTF8.GetBytes(secret);
		key					= new byte[8];
		iv					= new byte[8];

		for (int index = 0; index < key.Length; index++)
		{
			// Fill key
			if (secretBytes.Length <= index)
				key[index]	= secretBytes[secretBytes.Length - 1];
			else
				key[index]	= secretBytes[index];
		}

		for (int index = 0; index < iv.Length; index++)
		{
			// Fill iv
			if (secretBytes.Length - 1 - index < 0)
				iv[index]	= secretBytes[0];
			else
				iv[index]	= secretBytes[secretBytes.Length - 1 - index];
		}
	}

	public static string Crypt(string text, string secret)
	{
		byte[]				key, iv;
		GetKeys(secret, out key, out iv);

		SymmetricAlgorithm	algo	= DES.Create();
		ICryptoTransform	transform = algo.CreateEncryptor(key, iv);
		// The plaintext is encoded as UTF-16 while the secret uses UTF-8, so Decrypt must decode
		// with Encoding.Unicode to match.
		byte[]				inputbuffer = Encoding.Unicode.GetBytes(text);
		byte[]				outputBuffer = transform.TransformFinalBlock(inputbuffer, 0, inputbuffer.Length);
		return				Convert.ToBase64String(outputBuffer);
	}

	public static string Decrypt(string text, string secret)
	{
		byte[]				key, iv;
		GetKeys(secret, out key, out iv);

		SymmetricAlgorithm	algo = DES.Create();
		ICryptoTransform	transform = algo.CreateDecryptor(key, iv);
		byte[]				inputbuffer = Convert.FromBase64String(text);
		byte[]				outputBuffer = transform.TransformFinalBlock(inputbuffer, 0, inputbuffer.Length);
		return				Encoding.Unicode.GetString(outputBuffer);
	}
}
