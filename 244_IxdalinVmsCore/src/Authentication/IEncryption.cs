namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// Encrypts the user credentials a client sends and decrypts them where they arrive.
    /// </summary>
    public interface IEncryption
    {
        string Encrypt(string plainText);

        string Decrypt(string cipherText);
    }
}
