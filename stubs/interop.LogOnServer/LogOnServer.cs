// Stand-in for interop.LogOnServer, the COM interop assembly of the DiBos log-on server's credential encryptor.
// The real cipher is not known here: the stand-in encodes the text (Base64 of UTF-8), it does not encrypt it.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace interop.LogOnServer
{
    [Guid("0C5D9910-4D30-4A86-A03B-0E33A552221A")]
    public interface IEncryptor
    {
        string Encrypt(string text);
    }

    public class EncryptorClass : IEncryptor
    {
        public string Encrypt(string text)
        {
            return text == null ? null : Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }
    }
}
