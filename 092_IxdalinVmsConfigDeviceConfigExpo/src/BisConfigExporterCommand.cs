/*
 * Menu command that exports the device configuration. It first calls ConfigHelper.RequestSaveData
 * and stops if that returns false. It then exports the latest object repository and shows an error
 * box only when the export reports failure.
 */
using Ixdalin.HostApplication.GuiHost;
using ObjectRepository.Vms;
using Ixdalin.Vms.Config.OffsiteConfig;

namespace Ixdalin.Vms.Config.DeviceConfigExporter
{
    public class BisConfigExporterCommand : Ixdalin.HostApplication.Api.ICommand
    {
        private const string ExportBisConfigurationCommandName = "ExportBISConfiguration";

        public static string DisplayName
        {
            get { return Resources.ExportBISConfiguration; }
        }

        public void Execute()
        {
            if (! ConfigHelper.RequestSaveData())
            {
                return;
            }

            if (! BisConfigExporter.Instance.Export(ObjectRepositoryAccess.Latest))
            {
                MessageBox.ShowError(Resources.ExportFailed);
            }
        }

        public string Name
        {
            get { return ExportBisConfigurationCommandName; }
        }
    }
}
