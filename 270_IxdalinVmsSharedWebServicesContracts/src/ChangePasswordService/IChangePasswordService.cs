namespace Ixdalin.Vms.Shared.WebServices.Contracts.ChangePasswordService
{
    using System.ServiceModel;

    /// <summary>
    /// Changes a user's password at the central server without a session: a client whose log-on was refused because
    /// the password must be changed cannot open a logged-on channel, so the user names himself and the old password.
    /// </summary>
    [ServiceContract]
    public interface IChangePasswordService
    {
        [OperationContract]
        ChangePasswordResult ChangePassword(string userName, string oldPassword, string newPassword);
    }
}
