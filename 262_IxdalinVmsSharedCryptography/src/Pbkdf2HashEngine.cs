/*
 * Hashes new passwords as a single salted PBKDF2 step with the parameters the engine was built
 * with. A password is checked by replaying the stored steps in order, each step's output feeding
 * the next, and comparing the final bytes with the stored hash. After a match it reports whether
 * the stored form already meets the current parameters, so callers can rehash. String passwords
 * are encoded as UTF-8 and then handled by the byte-array overloads.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Ixdalin.Vms.Shared.Cryptography
{
    /// <summary>
    /// Makes salted PBKDF2 hash strings and checks passwords against hash strings of any chain of MD5 and PBKDF2 steps
    /// (older stored forms); a match with other than the current parameters is reported as not up to date.
    /// </summary>
    internal sealed class Pbkdf2HashEngine : IHashEngine
    {
        /// <summary>
        /// Resolved by HashEngineFactory: the salt size, iterations, algorithm and output size for
        /// new hashes, and the minimums IsUpToDate checks against.
        /// </summary>
        private readonly HashParametersInput parameters;

        public Pbkdf2HashEngine(HashParametersInput parameters)
        {
            this.parameters = parameters;
        }

        public string Hash(string password)
        {
            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }

            return Hash(Encoding.UTF8.GetBytes(password));
        }

        public string Hash(byte[] password)
        {
            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }

            // A fresh random salt on every call, so hashing one password twice gives two different
            // strings; both still compare as Same.
            var salt = new byte[parameters.SaltSizeBytes];
            using (var random = new RNGCryptoServiceProvider())
            {
                random.GetBytes(salt);
            }

            var hash = DerivePbkdf2(password, salt, parameters.Iterations, parameters.HashAlgorithmName, parameters.HashSizeBytes);
            return HashString.Write(new[] { new HashParametersOutput(parameters, hash, salt) });
        }

        public PasswordComparisonResult Compare(string password, string passwordHashString)
        {
            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }

            return Compare(Encoding.UTF8.GetBytes(password), passwordHashString);
        }

        public PasswordComparisonResult Compare(byte[] password, string passwordHashString)
        {
            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }

            // An empty or unparsable stored string compares as Different rather than throwing.
            var chain = HashString.Read(passwordHashString);
            if (chain == null)
            {
                return PasswordComparisonResult.Different;
            }

            byte[] expected = chain[chain.Count - 1].Hash;
            byte[] data = password;
            try
            {
                // Intermediate steps yield this engine's HashSizeBytes; the last step yields as
                // many bytes as the stored hash has. A stored 32-byte hash is therefore checked
                // against 32 derived bytes even when new hashes use 24. Example: for MD5 then
                // PBKDF2, the password first becomes its 16-byte MD5 digest, which is then derived
                // with the stored salt.
                for (int i = 0; i < chain.Count; i++)
                {
                    bool last = i == chain.Count - 1;
                    data = Apply(chain[i], data, last ? expected.Length : parameters.HashSizeBytes);
                }
            }
            catch (Exception ex) when (ex is ArgumentException || ex is CryptographicException)
            {
                // Parameters a stored string can carry but PBKDF2 refuses (no iterations, short salt) match nothing.
                return PasswordComparisonResult.Different;
            }

            // Walks every byte whatever the position of the first difference, so the time taken
            // does not depend on where the bytes differ.
            if (!FixedTimeEquals(data, expected))
            {
                return PasswordComparisonResult.Different;
            }

            return IsUpToDate(chain) ? PasswordComparisonResult.Same : PasswordComparisonResult.SameHashButNotUpToDate;
        }

        /// <summary>
        /// Only a single PBKDF2 step can count as current. Another algorithm, fewer iterations, or
        /// a shorter salt or hash than configured returns false, and a match then comes back as
        /// SameHashButNotUpToDate.
        /// </summary>
        private bool IsUpToDate(IList<HashParametersOutput> chain)
        {
            if (chain.Count != 1)
            {
                return false;
            }

            var step = chain[0];
            return step.KeyDerivationFunction == HashString.Pbkdf2
                && step.HashAlgorithmName == parameters.HashAlgorithmName
                && step.Iterations >= parameters.Iterations
                && step.Salt != null && step.Salt.Length >= parameters.SaltSizeBytes
                && step.Hash.Length >= parameters.HashSizeBytes;
        }

        private static byte[] Apply(HashParametersOutput step, byte[] input, int outputSize)
        {
            // MD5 ignores outputSize and always yields 16 bytes.
            if (step.KeyDerivationFunction == HashString.Md5)
            {
                using (var md5 = MD5.Create())
                {
                    return md5.ComputeHash(input);
                }
            }

            // A PBKDF2 step stored without a salt is derived with an empty salt array.
            return DerivePbkdf2(input, step.Salt ?? new byte[0], step.Iterations, step.HashAlgorithmName, outputSize);
        }

        private static byte[] DerivePbkdf2(byte[] password, byte[] salt, int iterations, HashAlgorithmName hashAlgorithmName, int size)
        {
            using (var deriveBytes = new Rfc2898DeriveBytes(password, salt, iterations, hashAlgorithmName))
            {
                return deriveBytes.GetBytes(size);
            }
        }

        /// <summary>
        /// Different lengths return false at once. Otherwise the OR of all byte XORs stays 0 only
        /// when every byte matches.
        /// </summary>
        private static bool FixedTimeEquals(byte[] left, byte[] right)
        {
            if (left.Length != right.Length)
            {
                return false;
            }

            int difference = 0;
            for (int i = 0; i < left.Length; i++)
            {
                difference |= left[i] ^ right[i];
            }

            return difference == 0;
        }
    }
}
