using System.Security.Cryptography;

namespace Ixdalin.Vms.Shared.Cryptography
{
    /// <summary>
    /// One step of a hash string: the parameters a hash was made with, the salt that was drawn and the resulting hash.
    /// </summary>
    public class HashParametersOutput
    {
        public HashParametersOutput(HashParametersInput hashParametersInput, byte[] hash, byte[] salt)
            : this(hashParametersInput.KeyDerivationFunction, hashParametersInput.HashAlgorithmName, hashParametersInput.Iterations, hash, salt)
        {
        }

        private HashParametersOutput(string keyDerivationFunction, HashAlgorithmName hashAlgorithmName, int iterations, byte[] hash, byte[] salt)
        {
            KeyDerivationFunction = keyDerivationFunction;
            HashAlgorithmName = hashAlgorithmName;
            Iterations = iterations;
            Hash = hash;
            Salt = salt;
        }

        public string KeyDerivationFunction { get; }

        public HashAlgorithmName HashAlgorithmName { get; }

        public int Iterations { get; }

        /// <summary>The salt, or null when the function takes none (MD5).</summary>
        public byte[] Salt { get; }

        public byte[] Hash { get; set; }

        /// <summary>An unsalted MD5 step without a hash yet; the caller sets <see cref="Hash"/>.</summary>
        public static HashParametersOutput MakeMd5()
        {
            return new HashParametersOutput(HashString.Md5, HashAlgorithmName.MD5, 0, null, null);
        }
    }
}
