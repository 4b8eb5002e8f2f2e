namespace Ixdalin.Vms.Shared.WebServices.Contracts.UserPreferences
{
    using System.Runtime.Serialization;
    using System.ServiceModel;

    /// <summary>
    /// Stores each user's preference file on the server; failures come as UserPreferenceFault.
    /// </summary>
    [ServiceContract]
    public interface IUserPreferenceService
    {
        [OperationContract]
        [FaultContract(typeof(UserPreferenceFault))]
        byte[] GetFile(string userId);

        [OperationContract]
        [FaultContract(typeof(UserPreferenceFault))]
        void SetFile(string userId, byte[] userPreferenceData);
    }

    [DataContract]
    public class UserPreferenceFault
    {
        [DataMember]
        public string Message { get; set; }
    }
}
