// Default block encryption of .gartevo files (storage compatibility version 5).
// FileStorage creates it without arguments, so nothing key-like is passed in. The key and IV are
// derived from the data the file format itself carries in every storage header: the storage file
// ident and the encrypted compatibility version. The per-file storage guid is not used, because
// FileStorage.SetNewStorageId rewrites the guid in place without re-encrypting the clusters.
// Every cluster is transformed on its own (AES-256, CBC, no padding): clusters are whole
// multiples of the AES block size and the output must have the same size as the input.
using System;
using System.Security.Cryptography;

namespace ObjectRepository.Storage.FileStorage.Encryption;

/// <summary>
/// Default symmetric cluster encryption of the file storage.
/// </summary>
public class ElementsDefaultBlockEncryption : IBlockEncryption
{
	private readonly byte[] key;

	private readonly byte[] iv;

	public ElementsDefaultBlockEncryption()
	{
		using (SHA256 sha = SHA256.Create())
		{
			byte[] formatData = new byte[sizeof(long) + sizeof(int)];
			BitConverter.GetBytes(FileStorage.StorageFileIdent).CopyTo(formatData, 0);
			BitConverter.GetBytes(FileStorage.EncryptedStorageCompatibilityVersion).CopyTo(formatData, sizeof(long));
			key = sha.ComputeHash(formatData);
			iv = new byte[16];
			Array.Copy(sha.ComputeHash(key), iv, iv.Length);
		}
	}

	public void DecryptBuffer(byte[] buf, byte[] output)
	{
		Transform(buf, output, false);
	}

	public void EncryptBuffer(byte[] buf, byte[] output)
	{
		Transform(buf, output, true);
	}

	private void Transform(byte[] buf, byte[] output, bool encrypt)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.None;
			using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor(key, iv) : aes.CreateDecryptor(key, iv))
			{
				byte[] result = transform.TransformFinalBlock(buf, 0, buf.Length);
				Buffer.BlockCopy(result, 0, output, 0, result.Length);
			}
		}
	}
}
