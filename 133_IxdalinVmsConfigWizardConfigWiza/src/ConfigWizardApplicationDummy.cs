using System.Windows;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp
{
    /// <summary>
    /// The WPF application of an extra instance: shows only the notice of its view model until it is closed.
    /// </summary>
    public class ConfigWizardApplicationDummy : Application
    {
        private readonly OkDialogViewModel viewModel;

        public ConfigWizardApplicationDummy(OkDialogViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        public void Start()
        {
            Run(new Window { DataContext = viewModel, Content = viewModel.Content, SizeToContent = SizeToContent.WidthAndHeight });
        }
    }
}
