/*
 * Selects the user name cell template for a device row, keyed "True" or "False" by whether the
 * device has a system user name, with the same lookup as the password selector.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixdalin.Vms.ConfigWizard.Pages.DevicePasswords
{
    public class AuthenticatedDeviceViewModelUserNameTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var deviceViewModel = item as AuthenticatedDeviceViewModel;
            if (deviceViewModel == null)
            {
                return null;
            }

            var frameworkElement = (FrameworkElement)container;
            // Only HasSystemUserName decides the template; the authentication state plays no part
            // here.
            var templateName = deviceViewModel.DeviceModel.Device.HasSystemUserName ? bool.TrueString : bool.FalseString;
            return frameworkElement.FindResource(templateName) as DataTemplate;
        }
    }
}
