namespace Ixdalin.Vms.Core
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Credentials a session logs on with; the derived classes say how the user proves who he is.
    /// Serializable, since the remoting services receive them as call arguments.
    /// </summary>
    [Serializable]
    public abstract class UserCredentials
    {
        protected UserCredentials(string userName)
        {
            UserName = userName;
        }

        private static readonly List<IEncryption> SupportedEncryptions = new List<IEncryption>();

        public string UserName { get; }

        /// <summary>
        /// True when the client logs on without asking the user (kept in the session's authentication context).
        /// </summary>
        public bool SilentAuthentication { get; set; }

        /// <summary>
        /// Registers an encryption the receiving side can decrypt credentials with.
        /// </summary>
        public static void AddSupportedEncryption(IEncryption encryption)
        {
            lock (SupportedEncryptions)
            {
                SupportedEncryptions.Add(encryption);
            }
        }

        /// <summary>
        /// The user name only, so passwords never reach a log line.
        /// </summary>
        public override string ToString()
        {
            return $"{GetType().Name}({UserName})";
        }
    }
}
