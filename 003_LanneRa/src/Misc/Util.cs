using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace LanneRa.Misc
{
	/// <summary>
	/// Summary description for Utilities.
	/// </summary>
	public class Util
	{

		/// <summary>
		/// This overload method use the key of the EncryptionKey application setting to Encrypt the plain text
		/// </summary>
		/// <param name="strText">string</param>
		/// <returns>string</returns>
		public static string EncryptString(string strText)
		{
			// EncryptionKey is read from appSettings on every call. Encryption and decryption must
			// see the same value, or decryption fails or yields wrong text.
			return EncryptString(strText, ConfigurationManager.AppSettings["EncryptionKey"]);
		}

		/// <summary>
		/// This overload method use the key of the EncryptionKey application setting to Decrypt the encrypted string
		/// </summary>
		/// <param name="EncryptedString">string</param>
		/// <returns>string</returns>
		public static string DecryptString(string EncryptedString)
		{
			return DecryptString(EncryptedString, ConfigurationManager.AppSettings["EncryptionKey"]);
		}
				

		/// <summary>
		/// This methods Encrypt the plain string using the key provided.
		/// </summary>
		/// <param name="vstrTextToBeEncrypted">string</param>
		/// <param name="vstrEncryptionKey">string</param>
		/// <returns>string</returns>
		private static string EncryptString(string vstrTextToBeEncrypted, string vstrEncryptionKey)
		{
			byte[] bytValue;
			byte[] bytKey;
			// The same 16 bytes appear in DecryptString. Changing either copy makes existing
			// ciphertext unreadable.
			byte[] InitVector = new byte[] {0x79,0xf1,0x0A,0x01,0x84,0x4A,0x0B,0x27,0xff,0x5B,0x2D,0x4E,0x0E,0xd3, 0x16, 0x3E};
			int keyLength;
			byte[] inputByteArray = null;
			MemoryStream objMemoryStream = new MemoryStream();
			// DecryptString strips null characters from its output, so stripping them here keeps a
			// round trip exact.
			vstrTextToBeEncrypted = StripNullCharacters(vstrTextToBeEncrypted);

			// Convert the text to a byte array
			bytValue = Encoding.UTF8.GetBytes(vstrTextToBeEncrypted.ToCharArray());

			// Get the Key Length and normalize to 32 characters
			keyLength = vstrEncryptionKey.Length;
			if (keyLength >= 32)
			{
				vstrEncryptionKey = vstrEncryptionKey.Substring(1,32);
			}
			else
			{
				keyLength = vstrEncryptionKey.Length;
				// Short keys are padded with 'X' to 32 characters, giving a 256-bit key. For
				// example, "secret" becomes "secret" followed by 26 X's.
				vstrEncryptionKey = vstrEncryptionKey.PadRight(32,'X');
			}

			// ASCII turns non-ASCII characters into '?', so keys that differ only in such
			// characters yield the same key bytes.
			bytKey = Encoding.ASCII.GetBytes(vstrEncryptionKey.ToCharArray());

			CryptoStream cryptoStream;
			RijndaelManaged objRijndaelManaged = new RijndaelManaged();
			//to avoid the stream null exception
			try
			{
				//Create the encryptor
				cryptoStream = new CryptoStream(objMemoryStream, objRijndaelManaged.CreateEncryptor(bytKey, InitVector), CryptoStreamMode.Write);
				
				//write the value to crypto stream to encrypt it
				cryptoStream.Write(bytValue, 0, bytValue.Length);
				// This writes the last padded block. Without it the ciphertext would be cut short.
				cryptoStream.FlushFinalBlock();
				inputByteArray = objMemoryStream.ToArray();
				objMemoryStream.Close();
				cryptoStream.Close();
			}
			catch
			{
			}
			// Convert into Base64 so that the result can be used in xml
			return Convert.ToBase64String(inputByteArray);
		}


		/// <summary>
		/// Checks if the String is a valid Base64 string, as produced by the encryption
		/// </summary>
		/// <param name="EncryptedString">string</param>
		/// <returns>bool</returns>
		public static bool CheckStringEncrypted (string EncryptedString)
		{
			try
			{
				// Only Base64 syntax is checked. Any valid Base64 text returns true, encrypted or
				// not.
				Convert.FromBase64String(EncryptedString);
				return true;
			}
			catch (System.Exception)
			{
				return false;
			}

		}


		/// <summary>
		/// This method Decrypt the encrypted string with the given key
		/// </summary>
		/// <param name="vstrStringToBeDecrypted">string</param>
		/// <param name="vstrDecryptionKey">string</param>
		/// <returns>string</returns>
		private static string DecryptString(string vstrStringToBeDecrypted, string vstrDecryptionKey)
		{
			byte[] bytDataToBeDecrypted;
			byte[] bytTemp;
			byte[] bytKey;
			byte[] IV = {0x79,0xf1,0x0A,0x01,0x84,0x4A,0x0B,0x27,0xff,0x5B,0x2D,0x4E,0x0E,0xd3, 0x16, 0x3E};
			int keyLength;
			string sResult = string.Empty;
			RijndaelManaged objRijndaelManaged = new RijndaelManaged();

			//Convert the encrypted string to a byte array
			bytDataToBeDecrypted = Convert.FromBase64String(vstrStringToBeDecrypted);
			keyLength = vstrDecryptionKey.Length;
			if (keyLength >= 32)
			{
				vstrDecryptionKey = vstrDecryptionKey.Substring(1,32);
			}
			else
			{
				keyLength = vstrDecryptionKey.Length;
				// This must stay identical to the key normalisation in EncryptString.
				vstrDecryptionKey = vstrDecryptionKey.PadRight(32,'X');
			}

			bytKey = Encoding.ASCII.GetBytes(vstrDecryptionKey.ToCharArray());
			// The buffer is sized to the ciphertext, which is at least as long as the plaintext.
			// For example, 5 bytes of text encrypt to 16 bytes, leaving 11 trailing zero bytes.
			bytTemp = new byte[bytDataToBeDecrypted.Length];

			//Put the encrypted data into a memory stream.
			MemoryStream objMemoryStream = new MemoryStream(bytDataToBeDecrypted);

			CryptoStream cryptoStream;
			//to avoid the stream null exception
			try
			{
				//Create a Decryptor Stream.
				//And read in the decrypted value.
				cryptoStream = new CryptoStream(objMemoryStream, objRijndaelManaged.CreateDecryptor(bytKey, IV), CryptoStreamMode.Read);
				cryptoStream.Read(bytTemp, 0, bytTemp.Length);
				cryptoStream.FlushFinalBlock();
				objMemoryStream.Close();
				cryptoStream.Close();
			}
			// Read has already taken the final block, so FlushFinalBlock refuses a second one. A wrong
			// key or damaged data fails in Read with a CryptographicException, which goes to the caller.
			catch (NotSupportedException)
			{
			}
		    
			// Removing null characters drops the zero bytes left at the end of the buffer.
			sResult = StripNullCharacters(Encoding.UTF8.GetString(bytTemp));
			return sResult;
		}


		/// <summary>
		/// Removes the null characters from the provided string.
		/// </summary>
		/// <param name="vstrStringWithNulls">The VSTR string with nulls.</param>
		/// <returns></returns>
		public static string StripNullCharacters(string vstrStringWithNulls)
		{
			string strResultValue;
			strResultValue = vstrStringWithNulls.Replace(Convert.ToChar(0).ToString(), "");
			return strResultValue;
		}

	}
}
