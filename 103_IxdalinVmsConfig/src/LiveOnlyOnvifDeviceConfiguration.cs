/*
 * Live-only configuration for ONVIF encoders, in which a view model from the repository adapter
 * and an edit dialog do the creating. On OK the view model commits its own changes, and Devices
 * keeps only the OnvifEncoderDataObject entries from the inherited list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Model;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.RepositoryAdapter;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.View;
using ObjectRepository;
using ObjectRepository.Packages.Onvif;

namespace Ixdalin.Vms.Config
{
    internal class LiveOnlyOnvifDeviceConfiguration : LiveOnlyDeviceConfiguration
    {
        private readonly OnvifEncoderRepositoryAdapter repositoryAdapter;

        public LiveOnlyOnvifDeviceConfiguration(
            ObjectBroker objectBroker, OnvifEncoderRepositoryAdapter repositoryAdapter)
            : base(objectBroker)
        {
            this.repositoryAdapter = repositoryAdapter;
        }

        public override bool TryCreateLiveOnlyDevice(out IConfigurableEncoder liveOnlyDevice)
        {
            // Set first because it stays null on both paths: the created device is not returned
            // here, so only the boolean tells the caller whether one was added.
            liveOnlyDevice = null;
            var viewModel = this.repositoryAdapter.CreateViewModelForAddToLiveOnly();

            var view = new EditDeviceDialog(viewModel);

            if (view.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Commit runs only after OK, so a cancelled dialog skips it.
                viewModel.Commit();
                return true;
            }

            return false;
        }

        public override IEnumerable<IConfigurableEncoder> Devices
        {
            get { return this.AllDevices.Where(device => device is OnvifEncoderDataObject); }
        }
    }
}
