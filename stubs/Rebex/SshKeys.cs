// Stand-in for the key and parameter types of Rebex.Networking (paid licence, not used).
// Does: SshPrivateKey generates a real RSA key, saves it under a password (AES-256, key from the password by PBKDF2)
// and loads it back (a wrong password throws a CryptographicException), and saves the public key in the real SSH2
// Base64 format of RFC 4716. SshParameters keeps the algorithms it is given.
// Does not: write or read PuTTY's .ppk format (Save writes this stand-in's own format whatever format is named),
// other key algorithms, or apply the parameters: the stand-in wire (Wire.cs) neither signs nor encrypts.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Rebex.Net
{
    public enum SshHostKeyAlgorithm
    {
        RSA
    }

    public enum SshPrivateKeyFormat
    {
        Putty
    }

    public enum SshPublicKeyFormat
    {
        Ssh2Base64
    }

    [Flags]
    public enum SshEncryptionAlgorithm
    {
        AES = 1,
        Twofish = 2
    }

    [Flags]
    public enum SshEncryptionMode
    {
        CTR = 1
    }

    public class SshParameters
    {
        public SshEncryptionAlgorithm EncryptionAlgorithms { get; set; } = SshEncryptionAlgorithm.AES | SshEncryptionAlgorithm.Twofish;

        public SshEncryptionMode EncryptionModes { get; set; } = SshEncryptionMode.CTR;
    }

    public class SshPrivateKey
    {
        private const string Header = "Stand-in SSH private key: RSA parameters as XML, AES-256-CBC under the password (PBKDF2, 10000 rounds)";
        private const int Rounds = 10000;

        private readonly RSAParameters parameters;

        private SshPrivateKey(RSAParameters parameters)
        {
            this.parameters = parameters;
        }

        /// <summary>Loads a key saved by <see cref="Save"/>.</summary>
        public SshPrivateKey(string path, string password)
        {
            string[] lines = File.ReadAllLines(path);
            if (lines.Length < 3 || lines[0] != Header)
            {
                throw new CryptographicException($"\"{path}\" is not a private key file of this stand-in.");
            }

            byte[] salt = Convert.FromBase64String(lines[1]);
            byte[] cipherText = Convert.FromBase64String(lines[2]);
            using (Aes aes = CreateAes(password, salt))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            using (var rsa = new RSACryptoServiceProvider { PersistKeyInCsp = false })
            {
                byte[] plain = decryptor.TransformFinalBlock(cipherText, 0, cipherText.Length);
                rsa.FromXmlString(Encoding.UTF8.GetString(plain));
                parameters = rsa.ExportParameters(true);
            }
        }

        public static SshPrivateKey Generate(SshHostKeyAlgorithm algorithm, int keySize)
        {
            using (var rsa = new RSACryptoServiceProvider(keySize) { PersistKeyInCsp = false })
            {
                return new SshPrivateKey(rsa.ExportParameters(true));
            }
        }

        public void Save(string path, string password, SshPrivateKeyFormat format)
        {
            byte[] salt = new byte[16];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }

            string xml;
            using (var rsa = new RSACryptoServiceProvider { PersistKeyInCsp = false })
            {
                rsa.ImportParameters(parameters);
                xml = rsa.ToXmlString(true);
            }

            byte[] plain = Encoding.UTF8.GetBytes(xml);
            using (Aes aes = CreateAes(password, salt))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] cipherText = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                File.WriteAllLines(path, new[] { Header, Convert.ToBase64String(salt), Convert.ToBase64String(cipherText) });
            }
        }

        /// <summary>Writes the public key as an RFC 4716 block holding the "ssh-rsa" key blob.</summary>
        public void SavePublicKey(string path, SshPublicKeyFormat format)
        {
            var blob = new MemoryStream();
            WriteString(blob, Encoding.ASCII.GetBytes("ssh-rsa"));
            WriteString(blob, ToMpint(parameters.Exponent));
            WriteString(blob, ToMpint(parameters.Modulus));

            string base64 = Convert.ToBase64String(blob.ToArray());
            var text = new StringBuilder();
            text.Append("---- BEGIN SSH2 PUBLIC KEY ----\n");
            text.Append($"Comment: \"rsa-key-{parameters.Modulus.Length * 8}\"\n");
            for (int i = 0; i < base64.Length; i += 70)
            {
                text.Append(base64.Substring(i, Math.Min(70, base64.Length - i))).Append('\n');
            }

            text.Append("---- END SSH2 PUBLIC KEY ----\n");
            File.WriteAllText(path, text.ToString());
        }

        private static Aes CreateAes(string password, byte[] salt)
        {
            using (var kdf = new Rfc2898DeriveBytes(password ?? string.Empty, salt, Rounds))
            {
                Aes aes = Aes.Create();
                aes.Key = kdf.GetBytes(32);
                aes.IV = kdf.GetBytes(16);
                return aes;
            }
        }

        private static byte[] ToMpint(byte[] unsignedBigEndian)
        {
            int start = 0;
            while (start < unsignedBigEndian.Length - 1 && unsignedBigEndian[start] == 0)
            {
                start++;
            }

            bool highBit = (unsignedBigEndian[start] & 0x80) != 0;
            var result = new byte[unsignedBigEndian.Length - start + (highBit ? 1 : 0)];
            Array.Copy(unsignedBigEndian, start, result, highBit ? 1 : 0, unsignedBigEndian.Length - start);
            return result;
        }

        private static void WriteString(Stream stream, byte[] data)
        {
            stream.WriteByte((byte)(data.Length >> 24));
            stream.WriteByte((byte)(data.Length >> 16));
            stream.WriteByte((byte)(data.Length >> 8));
            stream.WriteByte((byte)data.Length);
            stream.Write(data, 0, data.Length);
        }
    }
}
