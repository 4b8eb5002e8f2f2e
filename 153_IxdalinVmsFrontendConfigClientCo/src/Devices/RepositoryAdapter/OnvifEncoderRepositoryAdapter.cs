using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Model;
using ObjectRepository;
using ObjectRepository.Packages.Nrv;
using ObjectRepository.Packages.Onvif;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.RepositoryAdapter
{
    /// <summary>
    /// Makes the add/edit device dialog's model for an ONVIF encoder: committed, it adds the encoder with the
    /// given name, address and credentials to the configuration's live-only devices.
    /// </summary>
    public class OnvifEncoderRepositoryAdapter
    {
        private readonly IObjectBroker broker;

        public OnvifEncoderRepositoryAdapter(IObjectBroker broker)
        {
            this.broker = broker;
        }

        public IViewModel CreateViewModelForAddToLiveOnly()
        {
            var viewModel = new EditDeviceViewModel(EditMode.Add, DeviceCategory.Encoder, DeviceSubCategory.OnvifEncoder)
            {
                UserName = string.Empty,
                Password = string.Empty
            };
            viewModel.OnCommit += () =>
            {
                var encoder = new OnvifEncoderDataObject
                {
                    DisplayName = viewModel.DisplayName,
                    NetworkAddress = viewModel.NetworkAddress,
                    UserName = viewModel.UserName,
                    Password = viewModel.Password
                };
                broker[typeof(LiveOnlyStructureDataObject)].GetFirst<LiveOnlyStructureDataObject>().AddLiveOnlyDevice(encoder);
            };
            return viewModel;
        }
    }
}
