namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    using System;

    /// <summary>
    /// A server registered a second time under another name with the same server id.
    /// </summary>
    [Serializable]
    public class ServerDoubleEntryException : Exception
    {
        public ServerDoubleEntryException(string message) : base(message)
        {
        }
    }
}
