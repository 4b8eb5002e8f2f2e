using System.IO;
using System.Xml.Serialization;

namespace Ixdalin.HostApplication.Api.OfflineAuthenticationData
{
	/// <summary>
	/// Reads and writes the encrypted local password file (offline login data).
	/// </summary>
	public class OfflineAuthenticationDataProvider
	{
		private readonly string fullFilename;

		/// <summary>
		/// Creates a provider for the given password file.
		/// </summary>
		/// <param name="fullFilename">The name of the encrypted password file.</param>
		public OfflineAuthenticationDataProvider(string fullFilename)
		{
			this.fullFilename = fullFilename;
		}

		/// <summary>
		/// Gets the decrypted content of the password file, or null when there is no file yet.
		/// </summary>
		/// <exception cref="System.Security.Cryptography.CryptographicException">The password file does not contain the right data</exception>
		public XmlPasswordFileData PasswordFileData
		{
			get
			{
				if (!File.Exists(fullFilename))
				{
					return null;
				}

				using (var fileStream = File.OpenRead(fullFilename))
				using (var plainStream = new MemoryStream(CryptoHelper.Decode(fileStream)))
				{
					return (XmlPasswordFileData) new XmlSerializer(typeof(XmlPasswordFileData)).Deserialize(plainStream);
				}
			}
		}

		/// <summary>
		/// Encrypts the given data and writes it to the password file.
		/// </summary>
		public void EncryptAndSave(XmlPasswordFileData data)
		{
			using (var plainStream = new MemoryStream())
			{
				new XmlSerializer(typeof(XmlPasswordFileData)).Serialize(plainStream, data);
				plainStream.Position = 0;
				File.WriteAllBytes(fullFilename, CryptoHelper.Encode(plainStream));
			}
		}
	}
}
