using UnityEngine;

using System.Security.Cryptography;
using System.Text;
using System;

public class Cypher {
	public const string GENUINE_CHECK = "genuine";
	
	public static string Encrypt(string stringToEncrypt, string key, bool useHashing = true)
	{
		// The suffix is encrypted with the text so Decrypt can detect a wrong key or altered data,
		// because it only returns text that still ends with it.
		String str = stringToEncrypt + GENUINE_CHECK;
		
		byte[] keyArray;
		byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(str);
 
		//If hashing use get hashcode regards to your key
		if (useHashing)
		{
		    MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
		    // The MD5 hash is always 16 bytes, a valid TripleDES key length, whatever the key
		    // string. Without hashing, the key's UTF-8 bytes must already be a valid key size or
		    // setting Key throws.
		    keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
		    //Always release the resources and flush data of the Cryptographic service provide. Best Practice
			hashmd5.Clear();
		}
		else
		    keyArray = System.Text.Encoding.UTF8.GetBytes(key);
 
		TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
		//set the secret key for the symmetric algorithm.
		tdes.Key = keyArray;
		//Gets or sets the mode for operation of the symmetric algorithm - set to ECB
		tdes.Mode = CipherMode.ECB;
		//Gets or sets the padding mode used in symmetric algorithm.
		tdes.Padding = PaddingMode.PKCS7;
 
		ICryptoTransform cTransform = tdes.CreateEncryptor();
		//transform the specified region of bye array.
		byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
		//Release resources.
		tdes.Clear();
		//return the encrypted data into unreadable string format
		return Convert.ToBase64String(resultArray, 0, resultArray.Length);
	}

	/// <summary>
	/// Needs the same key and useHashing as Encrypt. Returns null when the decrypted text lacks the
	/// suffix. Bad Base64, or a key that breaks the padding, throws instead.
	/// </summary>
	public static string Decrypt(string cipherString, string key, bool useHashing = true)
	{
		byte[] keyArray;
		//get the byte code of the string
		byte[] toEncryptArray = Convert.FromBase64String(cipherString);
 
		if (useHashing)
		{
		    //if hashing was used get the hash code with regards to your key
		    MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
		    keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
		    //release any resource held by the MD5CryptoServiceProvider
			hashmd5.Clear();
		}
		else
		{
		    //if hashing was not implemented get the byte code of the key
		    keyArray = System.Text.Encoding.UTF8.GetBytes(key);
		}
 
		TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
		//set the secret key for the tripleDES algorithm
		tdes.Key = keyArray;
		//mode of operation. there are other 4 modes.
		//We choose ECB(Electronic code Book)
		tdes.Mode = CipherMode.ECB;
		//padding mode(if any extra byte added)
		tdes.Padding = PaddingMode.PKCS7;
		
		ICryptoTransform cTransform = tdes.CreateDecryptor();
		byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
		//Release resources held by TripleDes Encryptor                
		tdes.Clear();
		//return the Clear decrypted TEXT
		string str = UTF8Encoding.UTF8.GetString(resultArray);
		
		// Strips only the trailing suffix, so "42genuine" gives "42".
		if (str.EndsWith(GENUINE_CHECK))
			return str.Remove(str.Length - GENUINE_CHECK.Length);

		// ilegal attempt
		return null;
	}
}
