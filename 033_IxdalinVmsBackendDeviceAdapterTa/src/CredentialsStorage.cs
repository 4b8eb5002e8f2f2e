/*
 * Keeps credentials in memory, one entry per IP address, holding the username and a salted PBKDF2
 * (Rfc2898DeriveBytes) hash of the password rather than the password. Adding derives a hash from a
 * fresh random salt and stores hash then salt as one Base64 string. Checking splits that string,
 * rehashes the offered password with the stored salt and compares. Dispose clears the dictionary
 * and releases the random generator.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Security.Cryptography;

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter
{
    public class CredentialsStorage : ICredentialsStorage
    {
        const int IterationsCount = 10000;
        const int SaltSize = 20;
        /// <summary>
        /// Together with SaltSize this fixes the stored layout: 20 hash bytes then 20 salt bytes,
        /// 40 bytes encoding to a 56-character Base64 string.
        /// </summary>
        const int HashSize = 20;

        private readonly ConcurrentDictionary<string, (string username, string saltedPasswordHash)> credentialsCache;
        private readonly RNGCryptoServiceProvider rngCryptoServiceProvider;
        private bool disposed;

        public CredentialsStorage()
        {
            credentialsCache = new ConcurrentDictionary<string, (string username, string saltedPasswordHash)>();
            rngCryptoServiceProvider = new RNGCryptoServiceProvider();
        }

        public void AddOrUpdateCredentials(string ipAddress, string username, string password)
        {
            byte[] salt = this.GenerateSalt();
            var hash = ComputeHash(password, salt);
            var saltedHashString = CombineHashAndSalt(hash, salt);
            var credentials = (username, saltedHashString);
            // A fresh salt is drawn on every call, so storing the same password twice yields
            // different strings; the update delegate replaces the whole old entry.
            credentialsCache.AddOrUpdate(ipAddress, credentials, (key, value) => credentials);
        }

        public void RemoveCredentials(string ipAddress)
        {
            credentialsCache.TryRemove(ipAddress, out _);
        }

        public bool CheckCredentials(string ipAddress, string username, string password)
        {
            if (credentialsCache.TryGetValue(ipAddress, out var credentials))
            {
                // Relies on the entry having been written by CombineHashAndSalt, so the split
                // offsets match.
                var (hashPart, saltPart) = SeparateHashAndSalt(credentials.saltedPasswordHash);
                var hash = ComputeHash(password, saltPart);
                // The username matches ignoring case, while the derived hash must match byte for
                // byte; an unknown IP address returns false.
                return string.Equals(credentials.username, username, StringComparison.OrdinalIgnoreCase) &&
                       hashPart.SequenceEqual(hash);
            }

            return false;
        }

        byte[] GenerateSalt()
        {
            byte[] salt = new byte[SaltSize];
            rngCryptoServiceProvider.GetBytes(salt);
            return salt;
        }

        private static byte[] ComputeHash(string password, byte[] salt)
        {
            Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(password, salt, IterationsCount);
            return deriveBytes.GetBytes(HashSize);
        }

        static string CombineHashAndSalt(byte[] hash, byte[] salt)
        {
            // Example: hash goes to bytes 0–19 and salt to bytes 20–39, the exact offsets
            // SeparateHashAndSalt reads back.
            byte[] saltedPasswordHash = new byte[HashSize + SaltSize];
            Array.Copy(hash, 0, saltedPasswordHash, 0, HashSize);
            Array.Copy(salt, 0, saltedPasswordHash, HashSize, SaltSize);
            return Convert.ToBase64String(saltedPasswordHash);
        }

        static (byte[] hash, byte[] salt) SeparateHashAndSalt(string encodedString)
        {
            byte[] saltedPasswordHash = Convert.FromBase64String(encodedString);
            byte[] hash = new byte[HashSize];
            byte[] salt = new byte[SaltSize];
            Array.Copy(saltedPasswordHash, 0, hash, 0, HashSize);
            Array.Copy(saltedPasswordHash, HashSize, salt, 0, SaltSize);
            return (hash, salt);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        credentialsCache.Clear();
                        rngCryptoServiceProvider.Dispose();
                    }
                }
                finally
                {
                    // Set in finally so a later Dispose call does nothing, even if releasing the
                    // generator threw.
                    disposed = true;
                }
            }
        }
    }
}
