using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixdalin.Vms.Config.DeviceStatePinger;

namespace Ixdalin.Vms.Config.VcsConfigurator.DefaultPassword
{
    /// <summary>The kind of a device whose password is checked or set.</summary>
    public enum PasswordDeviceClassEnum
    {
        Encoder,
        Decoder,
        Vrm,
        StreamingGateway
    }

    /// <summary>The password state of a device in the default password dialog.</summary>
    public enum PasswordStateEnum
    {
        Connecting,
        PasswordProtected,
        Unprotected,
        NoConnection,
        PasswordSettingFailed
    }

    /// <summary>The caller's device behind a checked device (the <see cref="DeviceData.Tag"/>), which learns its new passwords.</summary>
    public interface IChangePasswordAwareDevice
    {
        string Descriptor { get; }

        string DisplayName { get; }

        bool HasLiveUser { get; }

        PasswordDeviceClassEnum DeviceClass { get; }

        string Protocol { get; }

        string IpAddress { get; }

        string UserName { get; }

        string Password { get; set; }

        string UserPassword { get; set; }

        string LivePassword { get; set; }
    }

    /// <summary>A device whose passwords are to be changed, with the accounts to change.</summary>
    public interface IPasswordDevice
    {
        string IpAddress { get; }

        string UserName { get; }

        string Password { get; }

        bool ChangeServicePassword { get; }

        bool ChangeUserPassword { get; }

        bool ChangeLivePassword { get; }
    }

    /// <summary>Reports the end of a device's password change: which accounts got which password.</summary>
    public delegate void PasswordChangedCallback(IPasswordDevice device, bool success, bool serviceChanged, string newServicePassword,
        bool userChanged, string newUserPassword, bool liveChanged, string newLivePassword);

    /// <summary>Sets a new password on devices.</summary>
    public interface IPasswordChanger
    {
        void ChangePasswords(string newPassword, IPasswordDevice[] devices, PasswordChangedCallback callback);
    }

    /// <summary>
    /// Checks which devices have no password: each device ends in exactly one of the callbacks (a device without
    /// password or one not reached, a protected device, a VRM without password or not reached, a protected VRM).
    /// </summary>
    public interface ICheckEmptyPasswordsManager
    {
        void CheckForEmptyPasswords(List<DeviceData> devices, Action<DefaultPasswordDevice> addDevice, Action<DefaultPasswordDevice> addCount,
            Action<DefaultPasswordDevice> problematicVrm, Action<DefaultPasswordDevice> passwordProtectedVrm);

        /// <summary>Drops the answers of the checks started so far.</summary>
        void StopEvents();
    }

    /// <summary>The result of a VRM password write.</summary>
    public class VrmPasswordUpdateResult
    {
        public VrmPasswordUpdateResult(string ipAddress, bool success, string newPassword)
        {
            IpAddress = ipAddress;
            Success = success;
            NewPassword = newPassword;
        }

        public string IpAddress { get; }

        public bool Success { get; }

        public string NewPassword { get; }
    }

    /// <summary>Writes a new password to a VRM.</summary>
    public interface IVrmPasswordUpdater
    {
        void WritePasswordAsynchronously(object vrm, string oldPassword, string newPassword, Action<VrmPasswordUpdateResult> resultCallback, bool updateConfiguration);
    }

    /// <summary>A row of the default password dialog: a checked device and its password state.</summary>
    public class DefaultPasswordDevice : IPasswordDevice, INotifyPropertyChanged
    {
        private PasswordStateEnum state;
        private string password;
        private string userPassword;
        private string livePassword;

        public DefaultPasswordDevice(DeviceData deviceData, PasswordDeviceClassEnum deviceClass, PasswordStateEnum state)
        {
            Tag = deviceData.Tag;
            ChangePasswordAwareDevice = deviceData.Tag as IChangePasswordAwareDevice;
            DeviceClass = deviceClass;
            this.state = state;
            DisplayName = ChangePasswordAwareDevice?.DisplayName;
            Descriptor = ChangePasswordAwareDevice?.Descriptor;
            Protocol = deviceData.Protocol;
            IpAddress = deviceData.NetworkAddress;
            UserName = deviceData.UserName;
            password = deviceData.Password;
            ChangeServicePassword = true;
            ChangeUserPassword = true;
            ChangeLivePassword = deviceClass != PasswordDeviceClassEnum.Decoder && (ChangePasswordAwareDevice?.HasLiveUser ?? true);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IChangePasswordAwareDevice ChangePasswordAwareDevice { get; }

        public object Tag { get; }

        public PasswordDeviceClassEnum DeviceClass { get; }

        public PasswordStateEnum State
        {
            get { return state; }
            set { state = value; OnPropertyChanged(); }
        }

        public string DisplayName { get; }

        public string Descriptor { get; }

        public string Protocol { get; }

        public string IpAddress { get; }

        public string UserName { get; }

        public string Password
        {
            get { return password; }
            set { password = value; OnPropertyChanged(); }
        }

        public string UserPassword
        {
            get { return userPassword; }
            set { userPassword = value; OnPropertyChanged(); }
        }

        public string LivePassword
        {
            get { return livePassword; }
            set { livePassword = value; OnPropertyChanged(); }
        }

        public bool ChangeServicePassword { get; }

        public bool ChangeUserPassword { get; }

        public bool ChangeLivePassword { get; }

        public bool ChangePasswordEnforcement { get; set; }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
