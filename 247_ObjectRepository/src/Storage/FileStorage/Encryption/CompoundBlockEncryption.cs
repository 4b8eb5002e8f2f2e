namespace ObjectRepository.Storage.FileStorage.Encryption;

/// <summary>
/// Chains an external (customer-specific) encryption with the default encryption. Writing applies
/// the default encryption first and the external one on top; reading removes them in reverse order.
/// </summary>
public class CompoundBlockEncryption : IBlockEncryption
{
	private readonly IBlockEncryption external;

	private readonly IBlockEncryption defaultEncryption;

	public CompoundBlockEncryption(IBlockEncryption external, IBlockEncryption defaultEncryption)
	{
		this.external = external;
		this.defaultEncryption = defaultEncryption;
	}

	public void DecryptBuffer(byte[] buf, byte[] output)
	{
		byte[] intermediate = new byte[output.Length];
		external.DecryptBuffer(buf, intermediate);
		defaultEncryption.DecryptBuffer(intermediate, output);
	}

	public void EncryptBuffer(byte[] buf, byte[] output)
	{
		byte[] intermediate = new byte[output.Length];
		defaultEncryption.EncryptBuffer(buf, intermediate);
		external.EncryptBuffer(intermediate, output);
	}
}
