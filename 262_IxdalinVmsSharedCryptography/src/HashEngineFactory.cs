/*
 * Checks that the requested key derivation function is PBKDF2, replaces every unset parameter with
 * a default, and builds a Pbkdf2HashEngine from the resolved set. Those resolved values then
 * govern both new hashes and the up-to-date check.
 */
using System;

namespace Ixdalin.Vms.Shared.Cryptography
{
    /// <summary>
    /// Makes the <see cref="IHashEngine"/> for the given parameters. New hashes are made with PBKDF2; counts and sizes
    /// left at 0 get the engine's defaults.
    /// </summary>
    public static class HashEngineFactory
    {
        public const int DefaultIterations = 600000;
        public const int DefaultSaltSizeBytes = 24;
        public const int DefaultHashSizeBytes = 24;

        public static IHashEngine Create(HashParametersInput hashParametersInput)
        {
            if (hashParametersInput == null)
            {
                throw new ArgumentNullException(nameof(hashParametersInput));
            }

            // Compared ignoring case, so "pbkdf2" passes; any other name, including null, throws.
            if (!string.Equals(hashParametersInput.KeyDerivationFunction, HashString.Pbkdf2, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentOutOfRangeException(nameof(hashParametersInput.KeyDerivationFunction));
            }

            // Example: an empty algorithm name, iterations 0, salt size -5 and hash size 32
            // resolve to SHA256, 600000 iterations, 24 salt bytes and 32 hash bytes. The name is
            // always stored as the upper-case constant, whatever case came in.
            var resolved = new HashParametersInput(
                HashString.Pbkdf2,
                string.IsNullOrEmpty(hashParametersInput.HashAlgorithmName.Name) ? System.Security.Cryptography.HashAlgorithmName.SHA256 : hashParametersInput.HashAlgorithmName,
                hashParametersInput.Iterations > 0 ? hashParametersInput.Iterations : DefaultIterations,
                hashParametersInput.SaltSizeBytes > 0 ? hashParametersInput.SaltSizeBytes : DefaultSaltSizeBytes,
                hashParametersInput.HashSizeBytes > 0 ? hashParametersInput.HashSizeBytes : DefaultHashSizeBytes);
            return new Pbkdf2HashEngine(resolved);
        }
    }
}
