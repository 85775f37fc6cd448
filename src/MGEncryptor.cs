/*
 * Encrypts strings with DES in CBC mode with PKCS7 padding, and reverses the process. encrypt
 * makes a random IV, derives an 8-byte key from the given key and that IV, encrypts the UTF-8
 * bytes, then negates every eighth ciphertext byte with swapBytes and returns the IV followed by
 * the result. decrypt splits that layout, rebuilds the same key and undoes swapBytes before
 * decrypting. Negation mod 256 is its own inverse, so the same swapBytes call undoes itself. Both
 * methods log and return null when anything throws.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Linq;

public class MGEncryptor
{
	private static string defaultKey = "REPLACE_WITH_DEFAULT_KEY";
	/// <summary>
	/// DES key size in bytes, also the stride used by swapBytes.
	/// </summary>
	private static int keyLength = 8;
	
	public static byte[] encrypt(string plainText, string key = "") {
		byte[] resultArray = null;
		
        try
        {
            DES des = new DESCryptoServiceProvider();
            des.Mode = CipherMode.CBC;
            des.Padding = PaddingMode.PKCS7;
			des.GenerateIV();
			byte[] byteIV = des.IV;
			byte[] keyArray = calcKey(key, byteIV);
			MemoryStream mStream =  new MemoryStream();
			
			ICryptoTransform cTransform = des.CreateEncryptor(keyArray, byteIV);
			CryptoStream cStream = new CryptoStream(mStream, cTransform, CryptoStreamMode.Write);
					
            System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
            byte[] toEncryptArray = utf8.GetBytes(plainText);
			cStream.Write(toEncryptArray, 0, toEncryptArray.Length);
            cStream.FlushFinalBlock();
			
			byte[] encrypted = mStream.ToArray();
			// Done after FlushFinalBlock, so the padded last block is included.
			encrypted = swapBytes(encrypted, byteIV);
			
			// The IV is stored in the clear at the front, because decrypt needs it both for CBC
			// and to rebuild the key.
			resultArray = byteIV.Concat(encrypted).ToArray();
			
			cStream.Close();
			mStream.Close();
        }
        catch (System.Exception ex)
        {
            Debug.Log("Encryption error: " + ex.Message);
        }
		
		return resultArray;
    }
	
	public static string decrypt(byte[] source, string key = "") {
		string decrypted = null;
		
        try {
            DES des = new DESCryptoServiceProvider();
            des.Mode = CipherMode.CBC;
            des.Padding = PaddingMode.PKCS7;
			
	        if (source == null || source.Length <= 0) {
	            throw new System.ArgumentNullException("source");
	        }
		 	
			//Get the IV
		    int blockSize = des.BlockSize / 8;
		    // A DES block is 8 bytes, so input needs at least 9 bytes: the IV plus some
		    // ciphertext.
		    if (source.Length <= blockSize) { 
	            throw new System.ArgumentNullException("source");
	        }
		 
		    byte[] byteIV = source.Take(blockSize).ToArray();
		 
		    //Get the EncryptedPortion
		    byte[] encryptedPortion = source.Skip(blockSize).Take(source.Length - blockSize).ToArray();
			byte[] keyArray = calcKey(key, byteIV);
			
			encryptedPortion = swapBytes(encryptedPortion, byteIV);
			
			MemoryStream  mStream = new MemoryStream(encryptedPortion);
			ICryptoTransform cTransform = des.CreateDecryptor(keyArray, byteIV);
			
			CryptoStream cStream = new CryptoStream(mStream, cTransform, CryptoStreamMode.Read);
			// After padding is removed, the plaintext is never longer than the ciphertext, so this
			// buffer is large enough; reads repeat until the stream returns 0.
			byte[] fromEncrypt = new byte[encryptedPortion.Length];
			int bytesRead = 0, n;
			while ((n = cStream.Read(fromEncrypt, bytesRead, fromEncrypt.Length - bytesRead)) > 0) bytesRead += n;
			
			System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
            decrypted = utf8.GetString(fromEncrypt, 0, bytesRead);
			
			cStream.Close();
			mStream.Close();
        }
        catch (System.Exception ex)
        {
            Debug.Log("Decryption error: " + ex.Message);
        }
		
		return decrypted;
    }
	
	private static byte[] calcKey(string key, byte[] byteIV) {
		// Keys under 8 characters, including the default argument, fall back to defaultKey.
		if (key.Length < keyLength) {
			key = defaultKey;
		}
		
		byte[] keyArray;
		System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
		keyArray = utf8.GetBytes(key);
		
		if (key.Length > keyLength) {
			// IV byte 0 picks an 8-byte window of the key. A 12-character key allows offsets 0 to
			// 4, and IV[0] = 203 gives 203 % 5 = 3, so bytes 3 to 10 are used.
			int offset = System.Convert.ToInt16(byteIV[0]) % (key.Length - keyLength + 1);
			keyArray = keyArray.Skip(offset).Take(keyLength).ToArray();
		}
		
		return keyArray;
	}
	
	private static byte[] swapBytes(byte[] encrypted, byte[] byteIV) {
		int len = encrypted.Length;
		// Changes the array in place. IV byte 1 picks the first position: IV[1] = 19 gives 19 % 8
		// = 3, so bytes 3, 11, 19 and onward change. A byte of 16 becomes 240, and 0 stays 0 after
		// the cast.
		int start = System.Convert.ToInt16(byteIV[1]) % keyLength;
		
		for (int i = start; i < len; i += keyLength) {
			encrypted[i] = (byte) (256 - System.Convert.ToInt16(encrypted[i]));	
		}
		
		return encrypted;
	}
}
