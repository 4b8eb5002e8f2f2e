/*
 * Selects the password cell template for a device row by looking up a resource keyed "True" or
 * "False", depending on whether the device is authenticated.
 */
using System.Windows;
using System.Windows.Controls;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData;

namespace Ixdalin.Vms.ConfigWizard.Pages.DevicePasswords
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class AuthenticatedDeviceViewModelPasswordTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var deviceViewModel = item as AuthenticatedDeviceViewModel;

            // Items that are not device view models get no template, so WPF falls back to its
            // default.
            if (deviceViewModel == null)
            {
                return null;
            }

            var frameworkElement = (FrameworkElement)container;
            // Every state other than Authenticated, including not yet checked, maps to the "False"
            // template.
            var templateName = deviceViewModel.Authenticated == AuthenticationState.Authenticated ? bool.TrueString : bool.FalseString;

            // FindResource throws if the key is missing; "as" yields null if the resource is not a
            // DataTemplate.
            return frameworkElement.FindResource(templateName) as DataTemplate;
        }
    }
}
