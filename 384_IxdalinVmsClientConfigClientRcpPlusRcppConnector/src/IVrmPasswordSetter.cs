using System;

namespace Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector
{
    /// <summary>
    /// Writes a new service password to a VRM over RCP+ and reports the outcome through WritingResult.
    /// </summary>
    public interface IVrmPasswordSetter
    {
        event EventHandler<VrmNewPasswordResultEventArgs> WritingResult;

        void WriteNewPasswordAsynchronously(string protocol, string ipAddress, string userName, string password, string newPassword);
    }

    /// <summary>The outcome of a VRM password write: whether it succeeded and the password written.</summary>
    public class VrmNewPasswordResultEventArgs : EventArgs
    {
        public VrmNewPasswordResultEventArgs(bool succeeded, string newPassword)
        {
            Succeeded = succeeded;
            NewPassword = newPassword;
        }

        public bool Succeeded { get; }

        public string NewPassword { get; }
    }
}
