using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.Cctv.VideoApi.Detection;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector;
using Ixdalin.Vms.Config.DeviceFactory;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Client.ConfigClient.VcsEncoder
{
    /// <summary>
    /// Adds an encoder the user names in the add-encoder dialog: after the configuration size warning, the dialog
    /// gives the type (chosen or read from the device), address and name, and the device factory makes the encoder
    /// with its cameras. The caller adds the encoder where it belongs (the live-only caller gives no recorder).
    /// </summary>
    public static class AddEncoder
    {
        public static DialogResult ShowAddForm(
            IConfigurableRecorder recorder,
            IDeviceDataPredicate filter,
            IRcppConnection connector,
            IConfigSizeChecker configSizeChecker,
            IDeviceEnumTranslator enumTranslator,
            ICapabilitiesReader capabilitiesReader,
            out EncoderDeviceDataObject encoder)
        {
            encoder = null;
            if (configSizeChecker != null && !configSizeChecker.ShowWarningBeforeAddDevice())
            {
                return DialogResult.Cancel;
            }

            using (var form = new AddEncoderForm(filter, enumTranslator, capabilitiesReader))
            {
                var result = form.ShowDialog();
                if (result != DialogResult.OK)
                {
                    return result;
                }

                encoder = VcsDeviceFactory.Instance.CreateEncoder(
                    form.EncoderType,
                    new DeviceFactoryParam { DisplayName = form.DisplayName, IpAddress = form.NetworkAddress });
                return encoder == null ? DialogResult.Cancel : result;
            }
        }
    }
}
