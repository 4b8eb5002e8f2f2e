namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    using System;

    /// <summary>
    /// The server's configuration holds no user profile for the given credentials.
    /// </summary>
    [Serializable]
    public class WrongUserCredentialsException : Exception
    {
        public WrongUserCredentialsException(string message) : base(message)
        {
        }
    }
}
