namespace Ixdalin.Vms.Core
{
    using System;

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

        public string UserName { get; }

        /// <summary>
        /// The user name only, so passwords never reach a log line.
        /// </summary>
        public override string ToString()
        {
            return $"{GetType().Name}({UserName})";
        }
    }
}
