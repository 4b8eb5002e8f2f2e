using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.Vms.Client.ConfigClient.Scan.Views;
using Ixdalin.Vms.Filter;

namespace Ixdalin.Vms.Client.ConfigClient.Scan
{
    /// <summary>
    /// Shows the scan wizard of a device category (the device tree's Scan menus): the factory builds the wizard for
    /// the target, a scan runs into it while the dialog is open, and finishing commits the chosen devices.
    /// </summary>
    internal class ScanWizard : IScanWizard
    {
        private readonly ViewModelFactory viewModelFactory;
        private readonly IScanEngineFactory scanEngineFactory;
        private readonly IFilterFactory filterFactory;
        private readonly IList<string> filterTextBoxRecentList;

        public ScanWizard(ViewModelFactory viewModelFactory, IScanEngineFactory scanEngineFactory, IFilterFactory filterFactory, IList<string> filterTextBoxRecentList)
        {
            this.viewModelFactory = viewModelFactory;
            this.scanEngineFactory = scanEngineFactory;
            this.filterFactory = filterFactory;
            this.filterTextBoxRecentList = filterTextBoxRecentList;
        }

        public bool Show(DeviceCategory deviceCategory)
        {
            return Show(deviceCategory, null);
        }

        public bool Show(DeviceCategory deviceCategory, ObjectRepository.DataObject target)
        {
            var viewModel = viewModelFactory.CreateWizardViewModel(deviceCategory, target);
            using (scanEngineFactory.Create(deviceCategory, target == null ? null : target.GetType(), viewModel, SynchronizationContext.Current))
            using (var dialog = new ScanWizardDialog(viewModel, filterFactory, filterTextBoxRecentList))
            {
                return dialog.ShowDialog() == DialogResult.OK;
            }
        }
    }
}
