/*
 * Groups several crypto helpers. The public Encrypt masks a short string by adding the bytes of
 * one random eight-character key, created on first use and kept for the process, and records a
 * byte sum; Decrypt reverses this with the same key and checks that sum. Separate helpers do
 * Triple DES with a caller-supplied key and IV, SHA-1 hex hashing, and RSA signature checks
 * against a Base64 public key.
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using System;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

public class SecurityData {
	/// <summary>
	/// Shared by every Encrypt/Decrypt call for the life of the process; it stays null until the
	/// first public Encrypt, so Decrypt relies on an earlier Encrypt having set it.
	/// </summary>
	static string keyCode;
	public SecurityData()
	{
		
	}
	public static string MakeCode()
	{
		System.Text.StringBuilder tmpCode = new System.Text.StringBuilder();
		RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
		byte[] rndByte = new byte[1];
		// i advances only on an accepted byte, so exactly eight characters are produced.
		for(int i=0;i<8;){
			rng.GetBytes(rndByte);
			// Bytes 208 and up are discarded because 208 = 4 × 52, so each remainder 0–51 comes
			// from exactly four byte values; the characters run from code 65 ('A') to 116 ('t'),
			// including the six symbols between 'Z' and 'a'.
			if(rndByte[0] < 208){ tmpCode.Append((char)(65 + rndByte[0] % 52)); i++; }
		}
		return tmpCode.ToString();
	}

	/// <summary>
	/// sum receives the plaintext byte total that the caller must hand back to Decrypt.
	/// </summary>
	public static byte[] Encrypt(string inStr, ref int sum)
	{
		if(keyCode ==  null) 
			keyCode = MakeCode();
		
		return Encrypt(inStr, keyCode, ref sum);
	}
	
	private static byte[] Encrypt(string str, string key, ref int sum)
	{
		byte[] bkey = ConvertStringToByteArray(key);
		// Reset before accumulating, so whatever the caller passed in is overwritten.
		sum=0;
		// UTF-16 little-endian: "42" becomes 0x34 0x00 0x32 0x00, so sum is 52 + 50 = 102 and the
		// zero high bytes add nothing.
		byte[] bstr = ConvertStringToByteArray(str);
		byte[] tmpByte = new byte[bstr.Length];	
		for(int i = 0; i < bstr.Length; i ++)
		{
			byte o = bstr[i] ;
			sum += (int)o;
			// Key bytes repeat cyclically; an eight-character key gives 16 key bytes, and the
			// addition wraps modulo 256, e.g. 0xF0 + 0x20 gives 0x10.
			tmpByte[i] = (byte)((o + bkey[i%bkey.Length])%256);
		}
		return tmpByte;
	}
	
	public static string Decrypt(byte[] inByte, int sum)
	{
		return Decrypt(inByte,keyCode, sum);
	}
	
	private static string Decrypt(byte[] inByte, string key, int sum)
	{
		byte[] bkey = ConvertStringToByteArray (key);
        int checkSum = 0;
		byte[] tmpByte = new byte[inByte.Length ];
		for(int i = 0; i < inByte.Length ; i ++)
		{
            byte o = inByte[i];
			// Adding 256 before subtracting keeps the value non-negative so the modulo restores
			// the byte, e.g. (0x10 + 256 − 0x20) % 256 = 0xF0.
			tmpByte[i] = (byte)((o + 256 - bkey[i%bkey.Length])%256);
            checkSum += tmpByte[i];
		}
        // A mismatch yields the string "0", so the Parse calls in Sint, Slong and Sfloat read an
        // altered or mis-keyed value as zero instead of throwing.
        if (sum != checkSum)
        {
            return "0";
        }
		return ConvertByteArrayToString(tmpByte);
	}

	
	/// <summary>
	/// Triple DES in CBC mode with the default PKCS7 padding; key and IV are taken as ASCII bytes,
	/// so the key must be 16 or 24 characters and the IV 8, or the setters throw. The ciphertext is
	/// returned as Base64.
	/// </summary>
	public static string EncryptData( string str, string key, string iv)
	{
		Byte[] keyArray = ASCIIEncoding.ASCII.GetBytes(key);
		Byte[] ivArray = ASCIIEncoding.ASCII.GetBytes(iv);
		Byte[] strArray = ASCIIEncoding.ASCII.GetBytes(str);

		Byte[] resultArray = new Byte[0];
		TripleDES tdes = TripleDES.Create();
		tdes.IV = ivArray;
		tdes.Key = keyArray;
		tdes.Mode = CipherMode.CBC;
		ICryptoTransform transform = tdes.CreateEncryptor();
		resultArray = transform.TransformFinalBlock(strArray, 0, strArray.Length);

		return Convert.ToBase64String(resultArray);
	}

	/// <summary>
	/// Reverses EncryptData with the same ASCII key and IV; any failure, such as bad Base64, a
	/// wrong key or bad padding, is swallowed and an empty string is returned. The plaintext is
	/// read back by StreamReader, by default as UTF-8, which matches ASCII input.
	/// </summary>
	public static string DecryptData(string str,string key,string iv)
	{
		string resultString = string.Empty;
		Byte[] sourceByte = null;

		MemoryStream memoryStream = null;
		TripleDESCryptoServiceProvider cryptoProvider = null;
		CryptoStream cryptoStream = null;
		ICryptoTransform transform = null;
		StreamReader reader = null;

		try 
		{
			sourceByte = Convert.FromBase64String(str);
			memoryStream = new MemoryStream(sourceByte, 0, sourceByte.Length);
			cryptoProvider = new TripleDESCryptoServiceProvider();
			transform = cryptoProvider.CreateDecryptor(ConvertStringToByteArrayA(key), ConvertStringToByteArrayA(iv));
			cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Read);
			reader = new StreamReader(cryptoStream);
			resultString = reader.ReadToEnd();
		} 
		catch (Exception) { 
			
		}
		finally 
		{
			// Released in reverse order of creation whether or not decryption succeeded.
			if (reader != null) {
				reader.Close();
				reader = null;
			}

			if (cryptoStream != null) {
				cryptoStream.Clear();
				cryptoStream = null;
			}

			if (transform != null) {
				transform.Dispose();
				transform = null;
			}

			if (cryptoProvider != null) {
				cryptoProvider.Clear();
				cryptoProvider = null;
			}

			if (memoryStream != null) {
				memoryStream.Close();
				memoryStream = null;
			}
		}

		return resultString;
	}
	
	private static byte[] ConvertStringToByteArray(string s){
		return (new UnicodeEncoding()).GetBytes(s);
	}
	
	private static string ConvertByteArrayToString(byte[] b){
		return new UnicodeEncoding().GetString(b, 0, b.Length);
	}
	
	private static byte[] ConvertStringToByteArrayA(string s){
		return (new ASCIIEncoding()).GetBytes(s);
	}
	
	private static string ConvertByteArrayToStringA(byte[] b){
		return new ASCIIEncoding().GetString(b, 0, b.Length);
	}
	
	private static byte[] ConvertStringToByteArrayB(string s){
		return Convert.FromBase64String(s);
	}
	
	private static string ConvertByteArrayToStringB(byte[] b){
		return Convert.ToBase64String(b);
	}
	
	/// <summary>
	/// SHA-1 over the UTF-8 bytes, returned as 40 lowercase hex digits with BitConverter's dashes
	/// removed.
	/// </summary>
	public static string SHAstring(string str)
	{
		UTF8Encoding myutf = new UTF8Encoding();
		byte[] strbuffer = myutf.GetBytes(str);
		SHA1 sha_1 = new SHA1CryptoServiceProvider();
		byte[] strbuffer2 = sha_1.ComputeHash(strbuffer);
		return BitConverter.ToString(strbuffer2).Replace("-","").ToLower();
	}

	/// <summary>
	/// Parses a Base64 DER public key with BouncyCastle, converts it to .NET RSAParameters and
	/// checks a PKCS#1 v1.5 SHA-1 signature over the ASCII bytes of signedData; malformed key or
	/// signature text throws rather than returning false.
	/// </summary>
	public static bool verifyPurchase( string publicKey_64, string signedData,  string signature) 
		 {
			 RSAParameters rsaParams;
			 RsaKeyParameters bcpub = (RsaKeyParameters)PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey_64));
			 // BigInteger.ToByteArray gives big-endian two's complement, which adds a leading 0x00
			 // when the top bit is set, e.g. a 2048-bit modulus comes back as 257 bytes.
			 byte[] exponent = bcpub.Exponent.ToByteArray();
			 byte[] modulus = bcpub.Modulus.ToByteArray();
			
			 int modulusOffset = 0;
			 // Counts those leading zero bytes so they can be dropped, since RSAParameters takes
			 // the modulus as unsigned bytes of the key's length.
			 for (int i = 0; i < modulus.Length; i++){
				 if (modulus[i] == 0x00) modulusOffset++; else break;
			 }
			 byte[] modulusWithoutAddInt = new byte[modulus.Length - modulusOffset];
			 Array.Copy(modulus, modulusOffset, modulusWithoutAddInt, 0, modulus.Length - modulusOffset);
			
			 rsaParams = new RSAParameters();
			 rsaParams.Exponent = exponent;
			 rsaParams.Modulus = modulusWithoutAddInt;
			
			 RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
			 rsa.ImportParameters(rsaParams);
			
			 return rsa.VerifyData(Encoding.ASCII.GetBytes(signedData), "SHA1", Convert.FromBase64String(signature));
		 }
}
