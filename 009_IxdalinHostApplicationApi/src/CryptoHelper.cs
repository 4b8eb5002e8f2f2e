/*
 * Encrypts and decrypts whole streams or Unicode strings with Rijndael, using one fixed static key
 * and IV so that Decode reverses Encode. Both directions read the input from its current position
 * into memory, push the bytes through a write-mode CryptoStream into a MemoryStream, and copy the
 * result out. The string helpers wrap the text in a stream for Encode and turn Decode's output
 * back into text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Ixdalin.HostApplication.Api
{
	/// <summary>
	/// Crypt helper class
	/// </summary>
	public class CryptoHelper
	{
		/// <summary>
		/// The key is 32 bytes long, giving a 256-bit key, and the 16-byte IV matches Rijndael's
		/// default 128-bit block; both are shared by Encode and Decode.
		/// </summary>
		private static readonly byte[] RijndaelKey = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
		private static readonly byte[] RijndaelVec = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

		public static byte[] Encode(Stream inStream)
		{
			byte[] streamBytes = GetBytesFromStream(inStream);

			// Create an Rijndael object
			// with the specified key and IV.
			using (var memoryStream = new MemoryStream())
			{
				var rijndael = Rijndael.Create();
				// Create a encryptor to perform the stream transform.
				var encryptor = rijndael.CreateEncryptor(RijndaelKey, RijndaelVec);

				// Create the streams used for encryption.
				var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
				cryptoStream.Write(streamBytes, 0, streamBytes.Length);
				// FlushFinalBlock writes the last, padded block; without it the output would lack
				// its final bytes. When Decode gets data that was not produced with this key,
				// padding removal fails here with CryptographicException.
				cryptoStream.FlushFinalBlock();

				// The length read here is the full transformed length. For encryption it is a
				// whole number of 16-byte blocks, e.g. 10 input bytes become 16 and 16 become 32.
				var outStreamBytes = new byte[memoryStream.Length];
				memoryStream.Position = 0;
				memoryStream.Read(outStreamBytes, 0, (int) memoryStream.Length);
				memoryStream.Close();
				return outStreamBytes;
			}
		}

		public static byte[] Decode(Stream inStream)
		{
			byte[] streamBytes = GetBytesFromStream(inStream);
			using (var memoryStream = new MemoryStream())
			{
				var rijndael = Rijndael.Create();
				// Create a decrytor to perform the stream transform.
				var encryptor = rijndael.CreateDecryptor(RijndaelKey, RijndaelVec);

				// Create the streams used for decryption.
				var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
				cryptoStream.Write(streamBytes, 0, streamBytes.Length);
				cryptoStream.FlushFinalBlock();

				var outStreamBytes = new byte[memoryStream.Length];
				memoryStream.Position = 0;
				memoryStream.Read(outStreamBytes, 0, (int) memoryStream.Length);
				memoryStream.Close();
				return outStreamBytes;
			}
		}

		/// <summary>
		/// Creates the  bytes array of the specified data stream
		/// </summary>
		/// <param name="dataStream">DataStream provides access to a stream.</param>
		/// <returns>Streambytes.</returns>
		private static byte[] GetBytesFromStream(Stream dataStream)
		{
			// Sizes the buffer by the stream's Length and fills it with one Read, so the stream
			// must support Length and is read from its current position.
			var streamBytes = new byte[dataStream.Length];
			dataStream.Read(streamBytes, 0, (int) dataStream.Length);

			return streamBytes;
		}

		/// <summary>
		/// encrypts a string into an encrypted byte array
		/// </summary>
		/// <param name="text">The text which should encrypted.</param>
		public static byte[] EncryptStringToBytes(string text)
		{
			if (text == null)
				throw new ArgumentNullException("text");
			// Create the streams used for encryption.

			var textBytes = Encoding.Unicode.GetBytes(text);
			using (var dataStream = new MemoryStream(100))
			{
				dataStream.Write(textBytes, 0, textBytes.Length);
				// Rewinds so that GetBytesFromStream reads the bytes just written.
				dataStream.Seek(0, SeekOrigin.Begin);
				return Encode(dataStream);
			}
		}

		/// <summary>
		/// decrypts a byte array into a string
		/// </summary>
		/// <param name="encryptedText">The byte array which was encrypted.</param>
		public static string DecryptStringFromBytes(byte[] encryptedText)
		{
			if (encryptedText == null)
				throw new ArgumentNullException("encryptedText");
			// Create the streams used for decryption.
			using (var dataStream = new MemoryStream(100))
			{
				dataStream.Write(encryptedText, 0, encryptedText.Length);
				dataStream.Seek(0, SeekOrigin.Begin);
				// Decodes as UTF-16 to mirror EncryptStringToBytes.
				return Encoding.Unicode.GetString(Decode(dataStream));
			}
		}
	}
}
