/*
 * Shows a scan wizard for a category, optionally with a target object.
 */
using ObjectRepository;

namespace Ixdalin.Vms.Client.ConfigClient.Scan
{
    public interface IScanWizard
    {
        bool Show(DeviceCategory deviceCategory);

        bool Show(DeviceCategory deviceCategory, DataObject target);
    }
}
