/*
 * Protects and unprotects stream contents with Windows DPAPI at machine scope, so any account on
 * the same machine can decrypt the data but other machines cannot. Both directions buffer the
 * whole input and pass the same derived entropy.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Ixdalin.HostApplication.Api.App;

namespace Ixdalin.HostApplication.Api
{
	internal static class StreamCodec
	{
		public static Stream Decrypt(Stream encryptStream)
		{
			byte[] unProtected = ProtectedData.Unprotect(GetBytesFromStream(encryptStream), GetInitialData(), DataProtectionScope.LocalMachine);

			var vmsConfigurationStream = new MemoryStream(unProtected.Length);
			vmsConfigurationStream.Write(unProtected, 0, unProtected.Length);
			vmsConfigurationStream.Flush();
			// Rewinds so the caller reads from the start.
			vmsConfigurationStream.Seek(0, SeekOrigin.Begin);
			return vmsConfigurationStream;
		}

		public static byte[] Encrypt(Stream inputStream)
		{
			return ProtectedData.Protect(GetBytesFromStream(inputStream), GetInitialData(), DataProtectionScope.LocalMachine);
		}

		private static byte[] GetInitialData()
		{
			// Entropy is Constants.InitialData with each byte XORed with 149. Protect and
			// Unprotect must get the same bytes, or unprotection throws CryptographicException.
			return Constants.InitialData.Select(x => (byte) (x ^ 149)).ToArray();
		}

		private static byte[] GetBytesFromStream(Stream inputStream)
		{
			using (var memoryStream = new MemoryStream())
			{
				inputStream.CopyTo(memoryStream);
				return memoryStream.ToArray();
			}
		}
	}
}
