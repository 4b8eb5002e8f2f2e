using System;
using System.Collections.Generic;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.PlainList;
using Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.VrmHierarchy;
using Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.AuthenticateDevices;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.WizardDefinitions
{
    /// <summary>
    /// The wizard that assigns scanned encoders or gateways to the pools of the VRMs. Its assign page (045's tree
    /// view models, on Ixdalin.Vms.DataModels.Tree) is in no file, so it can't be shown.
    /// </summary>
    internal class VrmSubdeviceScanWizard : ScanWizardViewModelBase
    {
        public VrmSubdeviceScanWizard(DeviceCategory deviceCategory, string title, string description, bool shareConfigurationAllowed,
            IVrmSubdeviceRepositoryAdapter repositoryAdapter, IHelperObjectsProvider helperObjectsProvider,
            AuthenticateDevicesViewModelCreatorFunc createAuthDevicesViewModel = null)
            : base(repositoryAdapter, helperObjectsProvider)
        {
            throw new NotSupportedException("The VRM assign page (045's tree view models) is in no file.");
        }

        public Client.ConfigClient.ConfigSizeChecker ConfigSizeChecker { get; set; }

        public override IEnumerable<IAssignedDevice> Result
        {
            get { throw new NotSupportedException("The VRM assign page (045's tree view models) is in no file."); }
        }
    }

    /// <summary>
    /// The wizard that adds scanned VRMs. Its pages (the VRM list and role pages) are in no file, so it can't be
    /// shown.
    /// </summary>
    internal class VrmScanWizard : ScanWizardViewModelBase
    {
        public VrmScanWizard(VrmRepositoryAdapter repositoryAdapter, IHelperObjectsProvider helperObjectsProvider, bool isPowerViewerConfiguration)
            : base(null, helperObjectsProvider)
        {
            throw new NotSupportedException("The VRM scan wizard's pages are in no file.");
        }

        public override IEnumerable<IAssignedDevice> Result
        {
            get { throw new NotSupportedException("The VRM scan wizard's pages are in no file."); }
        }
    }
}
