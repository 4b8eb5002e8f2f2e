using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Model;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vcs;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.RepositoryAdapter
{
    /// <summary>
    /// Makes the add/edit device dialog's model for an encoder of a camera behind the VSG (MJPEG or RTSP, reached
    /// by URL): committed, it writes the name, URL and credentials back into the encoder (registered as
    /// "AnyEncoderRepositoryAdapter").
    /// </summary>
    public class AnyEncoderRepositoryAdapter
    {
        public IViewModel CreateViewModelForEdit(AnyEncoderDataObject encoder, LiveConnectModeEnum vsgProtocol)
        {
            var subCategory = vsgProtocol == LiveConnectModeEnum.Rtsp ? DeviceSubCategory.RtspEncoder : DeviceSubCategory.JpegEncoder;
            var viewModel = new EditDeviceViewModel(EditMode.Edit, DeviceCategory.Encoder, subCategory)
            {
                DisplayName = encoder.DisplayName,
                NetworkAddress = encoder.NetworkAddress,
                UserName = encoder.UserName,
                Password = encoder.Password,
                UseUrl = true
            };
            viewModel.OnCommit += () =>
            {
                encoder.DisplayName = viewModel.DisplayName;
                encoder.NetworkAddress = viewModel.NetworkAddress;
                encoder.UserName = viewModel.UserName;
                encoder.Password = viewModel.Password;
            };
            return viewModel;
        }
    }
}
