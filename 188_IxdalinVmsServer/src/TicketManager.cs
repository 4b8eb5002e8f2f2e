using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// Issues one-time session tickets for an application type and checks the tickets clients send back.
    /// </summary>
    internal interface ITicketManager
    {
        byte[] GetEncryptedTicket(AuthApplicationType appType);

        /// <returns>The application type the ticket was issued for, or None for an unknown or used ticket.</returns>
        AuthApplicationType VerifyTicket(byte[] ticket);
    }

    /// <summary>
    /// A ticket is 32 random bytes, handed out RSA-encrypted; the client sends it back decrypted, once. The SDK's key
    /// pair is not in the sources (173's private key is a placeholder), so the tickets are encrypted with a key pair
    /// made for this process, which no SDK client holds.
    /// </summary>
    internal class TicketManager : ITicketManager
    {
        private readonly Dictionary<string, AuthApplicationType> issued = new Dictionary<string, AuthApplicationType>();
        private readonly RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024);
        private readonly RandomNumberGenerator random = RandomNumberGenerator.Create();

        public byte[] GetEncryptedTicket(AuthApplicationType appType)
        {
            var ticket = new byte[32];
            random.GetBytes(ticket);
            lock (issued)
            {
                issued[Convert.ToBase64String(ticket)] = appType;
                return rsa.Encrypt(ticket, true);
            }
        }

        public AuthApplicationType VerifyTicket(byte[] ticket)
        {
            if (ticket == null)
            {
                return AuthApplicationType.None;
            }
            string key = Convert.ToBase64String(ticket);
            lock (issued)
            {
                if (issued.TryGetValue(key, out var appType))
                {
                    issued.Remove(key);
                    return appType;
                }
            }
            return AuthApplicationType.None;
        }
    }
}
