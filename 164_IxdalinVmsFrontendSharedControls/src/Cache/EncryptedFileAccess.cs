/*
 * Reads and writes whole files encrypted with Windows DPAPI at machine scope, so any account on
 * the same machine can decrypt them but another machine cannot.
 */
using Ixdalin.Utilities;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Cache
{
    internal class EncryptedFileAccess : IFileAccess
    {
        private readonly byte[] entropy;

        public EncryptedFileAccess(IEnumerable<byte> entropy)
        {
            // Each entropy byte is XORed with a fixed constant, and reads and writes both use this
            // derived array, so a file decrypts only with the same input entropy.
            this.entropy = entropy.Select(x => (byte)(x ^ 94)).ToArray();
        }

        public byte[] ReadAllBytesFromFile(string path)
        {
            return ProtectedData.Unprotect(File.ReadAllBytes(path), entropy, DataProtectionScope.LocalMachine);
        }

        public void WriteAllBytesToFile(string path, byte[] data)
        {
            var encryptedData = ProtectedData.Protect(data, entropy, DataProtectionScope.LocalMachine);
            File.WriteAllBytes(path, encryptedData);
        }
    }
}
