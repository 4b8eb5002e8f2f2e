using System;
using System.ComponentModel;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.ValidationRules;
using Ixdalin.Vms.ConfigWizard.ValidationRules.CharsProviders;
using Ixdalin.Vms.ConfigWizard.ViewModelSupport;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices;
using AuthenticationState = Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData.AuthenticationState;

namespace Ixdalin.Vms.ConfigWizard.Pages.DevicePasswords
{
    /// <summary>
    /// A device on the device passwords page: the password entered for it and whether the device accepted it; both
    /// are kept on the wizard's device. The page is told when either changes.
    /// </summary>
    public class AuthenticatedDeviceViewModel : INotifyPropertyChanged
    {
        private static readonly ICharsProvider ForbiddenPasswordChars = new ForbiddenPasswordCharsProvider();
        private AuthenticationState authenticated;
        private string password;

        public event PropertyChangedEventHandler PropertyChanged;

        public DeviceModel DeviceModel { get; set; }

        /// <summary>The device of the configuration this device stands for (none: a device the wizard adds).</summary>
        public INetworkDevice ConfigurationDevice { get; set; }

        public string IpAddress => DeviceModel.Device.DeviceDescriptor.IpAddress;

        public string UserName => DeviceModel.Device.UserName;

        public Action<AuthenticatedDeviceViewModel> OnPasswordChanged { get; set; }

        public Action<AuthenticatedDeviceViewModel> OnAuthenticationChanged { get; set; }

        public AuthenticationState Authenticated
        {
            get { return authenticated; }
            set
            {
                PropertyChanged.SetPropertyValue(value, () => Authenticated, c =>
                {
                    authenticated = c;
                    if (DeviceModel != null)
                    {
                        DeviceModel.Device.Authenticated = c;
                    }
                });
                OnAuthenticationChanged?.Invoke(this);
            }
        }

        public string Password
        {
            get { return password; }
            set
            {
                PropertyChanged.SetPropertyValue(value, () => Password, c =>
                {
                    password = c;
                    if (DeviceModel != null)
                    {
                        DeviceModel.Device.Password = c;
                    }

                    OnPasswordChanged?.Invoke(this);
                });
            }
        }

        /// <summary>Whether the password holds a character no device password may hold (142's rule).</summary>
        public bool HasForbiddenPasswordCharacters => !string.IsNullOrEmpty(Password) && Password.IndexOfAny(ForbiddenPasswordChars.GetChars().ToCharArray()) >= 0;
    }
}
