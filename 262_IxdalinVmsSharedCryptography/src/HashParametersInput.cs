using System;
using System.Security.Cryptography;

namespace Ixdalin.Vms.Shared.Cryptography
{
    /// <summary>
    /// What a hash is made with: the key derivation function ("PBKDF2" or "MD5"), its hash algorithm, the iteration
    /// count and the salt and hash sizes. A count or size of 0 leaves the value to the engine.
    /// </summary>
    public class HashParametersInput
    {
        public HashParametersInput(
            string keyDerivationFunction,
            HashAlgorithmName hashAlgorithmName,
            int iterations = 0,
            int saltSizeBytes = 0,
            int hashSizeBytes = 0)
        {
            if (keyDerivationFunction == null)
            {
                throw new ArgumentNullException(nameof(keyDerivationFunction));
            }

            KeyDerivationFunction = keyDerivationFunction;
            HashAlgorithmName = hashAlgorithmName;
            Iterations = iterations;
            SaltSizeBytes = saltSizeBytes;
            HashSizeBytes = hashSizeBytes;
        }

        public string KeyDerivationFunction { get; }

        public HashAlgorithmName HashAlgorithmName { get; }

        public int Iterations { get; }

        public int SaltSizeBytes { get; }

        public int HashSizeBytes { get; }
    }
}
