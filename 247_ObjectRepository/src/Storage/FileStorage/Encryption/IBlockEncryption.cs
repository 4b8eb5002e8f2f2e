/*
 * Transforms a buffer into a caller-supplied output buffer, either direction.
 */
namespace ObjectRepository.Storage.FileStorage.Encryption;

public interface IBlockEncryption
{
	void DecryptBuffer(byte[] buf, byte[] output);

	void EncryptBuffer(byte[] buf, byte[] output);
}
