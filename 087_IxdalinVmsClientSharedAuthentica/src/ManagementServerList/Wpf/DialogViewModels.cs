using System;
using System.Windows.Input;

namespace Ixdalin.Vms.Client.Shared.Authentication.ManagementServerList.Wpf
{
    /// <summary>
    /// The log-on data of the enterprise management server whose server list is shown.
    /// </summary>
    public class EmsServerViewModel : ViewModelBase
    {
        public EmsServerViewModel(ManagementServer managementServer)
        {
            ServerAddress = managementServer.PrivateAddress;
            UserName = managementServer.UserName;
            Password = managementServer.Password;
            OkCommand = new DelegateCommand(() => Close?.Invoke(this, EventArgs.Empty), () => !string.IsNullOrWhiteSpace(ServerAddress));
        }

        /// <summary>
        /// The user confirmed the data.
        /// </summary>
        public event EventHandler Close;

        public string ServerAddress { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Keep the data for the next log-on.
        /// </summary>
        public bool RememberData { get; set; }

        public ICommand OkCommand { get; }

        public ManagementServer ManagementServer
        {
            get { return new ManagementServer(ServerAddress, UserName, Password, string.Empty, string.Empty, new string[0]); }
        }
    }

    /// <summary>
    /// The address of a server the user enters by hand. An ssh:// URI is accepted only where the
    /// application supports it.
    /// </summary>
    public class NewServerViewModel : ViewModelBase
    {
        private const string SshUriPrefix = "ssh://";

        public NewServerViewModel()
        {
            OkCommand = new DelegateCommand(() => Close?.Invoke(this, EventArgs.Empty), () => IsValidAddress);
        }

        public event EventHandler Close;

        public string ServerAddress { get; set; }

        public bool IsSshUriSupported { get; set; }

        public ICommand OkCommand { get; }

        public bool IsValidAddress
        {
            get
            {
                return !string.IsNullOrWhiteSpace(ServerAddress)
                       && (IsSshUriSupported || !ServerAddress.Trim().StartsWith(SshUriPrefix, StringComparison.OrdinalIgnoreCase));
            }
        }
    }

    /// <summary>
    /// The choice between the private and the public (routed) address of a server.
    /// </summary>
    public class SelectAddressViewModel : ViewModelBase
    {
        private bool? isPrivateAddressSelected = true;

        public SelectAddressViewModel(RoutedManagementServer server)
        {
            PrivateAddress = server.PrivateAddress;
            PublicAddress = server.PublicAddress;
            OkCommand = new DelegateCommand(() => Close?.Invoke(this, new CloseResultEventArgs(true)));
            CancelCommand = new DelegateCommand(() => Close?.Invoke(this, new CloseResultEventArgs(false)));
        }

        public event EventHandler<CloseResultEventArgs> Close;

        public string PrivateAddress { get; }

        public string PublicAddress { get; }

        public bool? IsPrivateAddressSelected
        {
            get { return isPrivateAddressSelected; }
            set
            {
                isPrivateAddressSelected = value;
                OnPropertyChanged(nameof(IsPrivateAddressSelected));
                OnPropertyChanged(nameof(IsPublicAddressSelected));
            }
        }

        public bool IsPublicAddressSelected
        {
            get { return isPrivateAddressSelected == false; }
            set { IsPrivateAddressSelected = !value; }
        }

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }
    }
}
