namespace Ixdalin.Vms.Shared.Cryptography
{
    /// <summary>
    /// Turns passwords into hash strings that can be stored, and checks a password against a stored hash string.
    /// A hash string names the steps that produced it (for example "MD5;PBKDF2,hashAlgorithm=SHA256,iterations=600000,salt=...")
    /// followed by the base64 hash of the last step, all separated by ';'.
    /// </summary>
    public interface IHashEngine
    {
        /// <summary>Hashes the password (UTF-8) with a new salt and returns the hash string to store.</summary>
        string Hash(string password);

        /// <summary>Hashes the password bytes with a new salt and returns the hash string to store.</summary>
        string Hash(byte[] password);

        /// <summary>Checks the password (UTF-8) against a stored hash string.</summary>
        PasswordComparisonResult Compare(string password, string passwordHashString);

        /// <summary>Checks the password bytes against a stored hash string.</summary>
        PasswordComparisonResult Compare(byte[] password, string passwordHashString);
    }
}
