namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    using System.Linq;
    using Ixdalin.Vms.Shared.UserService;
    using ObjectRepository;
    using ObjectRepository.Packages.Core;

    /// <summary>
    /// The configuration of the workstation this operator client runs on (wired as "WorkstationProfileProvider"): the
    /// configuration's workstation whose network address is one of this computer's; null when the configuration holds
    /// none.
    /// </summary>
    public class WorkstationProfileProvider : IWorkstationProfileProvider
    {
        private readonly IObjectBroker broker;

        public WorkstationProfileProvider(IObjectBroker broker)
        {
            this.broker = broker;
        }

        public WorkstationDataObject LocalWorkstation => broker[typeof(WorkstationDataObject)].ToArray<WorkstationDataObject>().FirstOrDefault(w => w.IsLocal);
    }
}
