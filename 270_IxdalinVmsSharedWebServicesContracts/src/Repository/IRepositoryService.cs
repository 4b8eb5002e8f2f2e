namespace Ixdalin.Vms.Shared.WebServices.Contracts.Repository
{
    using System.ServiceModel;

    /// <summary>
    /// Remote access to the central server's object repository: element sets travel in portions,
    /// first portion by keys, then GetNextPortion until LastPortion; the same for storing.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface IRepositoryService
    {
        [OperationContract]
        RepositoryPortion GetFirstPortion(RepositoryKey[] keys);

        [OperationContract]
        RepositoryPortion GetNextPortion();

        [OperationContract]
        int StoreFirstPortion(RepositoryPortion nextPortion, bool validateOnly);

        [OperationContract]
        int StoreNextPortion(RepositoryPortion nextPortion);

        [OperationContract]
        string GetIdent();

        [OperationContract]
        int GetLatestVersion();

        [OperationContract]
        void Invalidate();

        [OperationContract]
        void CleanupHistory(int elementVersion);

        [OperationContract]
        void RestoreVersion(int elementVersion);

        [OperationContract]
        bool TryLock();

        [OperationContract]
        void Unlock();
    }
}
