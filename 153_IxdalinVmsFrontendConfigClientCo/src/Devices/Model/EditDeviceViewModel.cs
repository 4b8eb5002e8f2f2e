using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixdalin.Vms.Config.DeviceTree;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Model
{
    /// <summary>
    /// The values the add/edit device dialog shows and edits. <see cref="Messages"/> holds a Warning while the name
    /// is empty or holds a character of <see cref="DeviceTreeValidationProvider.ForbiddenCharacters"/>, so the dialog
    /// keeps OK disabled; <see cref="Commit"/> runs <see cref="OnCommit"/> only when there is no Warning.
    /// </summary>
    public class EditDeviceViewModel : IViewModel, INotifyPropertyChanged
    {
        private string displayName;

        public EditDeviceViewModel(EditMode editMode, DeviceCategory deviceCategory, DeviceSubCategory deviceSubCategory)
        {
            EditMode = editMode;
            DeviceCategory = deviceCategory;
            DeviceSubCategory = deviceSubCategory;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Writes the values into the configuration.</summary>
        public event Action OnCommit;

        public EditMode EditMode { get; }

        public DeviceCategory DeviceCategory { get; }

        public DeviceSubCategory DeviceSubCategory { get; }

        public string DisplayName
        {
            get { return displayName; }
            set
            {
                displayName = value;
                OnPropertyChanged(nameof(DisplayName));
                OnPropertyChanged(nameof(Messages));
            }
        }

        public string NetworkAddress { get; set; }

        /// <summary>Null when the device takes no credentials.</summary>
        public string UserName { get; set; }

        public string Password { get; set; }

        public int Port { get; set; }

        public object DeviceType { get; set; }

        /// <summary>Null when the device type is not chosen in the dialog.</summary>
        public IList<ListItem> DeviceTypeList { get; set; }

        public IList<KeyValuePair<string, string>> Properties { get; set; } = new List<KeyValuePair<string, string>>();

        public bool NetworkAddressEditable { get; set; } = true;

        public bool UserNameEditable { get; set; } = true;

        public bool PasswordEditable { get; set; } = true;

        public bool PortEditable { get; set; }

        public bool DeviceTypeEditable { get; set; }

        public bool ShowPort { get; set; }

        public bool UseUrl { get; set; }

        public bool StatePanelVisible { get; set; }

        public bool ShowSecurity { get; set; }

        public bool SupportsUDPEncryption { get; set; }

        public bool SupportsHttps { get; set; }

        public bool SecureConnection { get; set; }

        public bool CheckAuthenticity { get; set; }

        public bool CanChangeConnectionSecurity { get; set; }

        public PingState PingState { get; set; }

        public bool IsWorkInProgress { get; set; }

        public IEnumerable<Message> Messages
        {
            get
            {
                if (string.IsNullOrWhiteSpace(DisplayName))
                {
                    yield return new Message(MessageLevel.Warning, Resource.NameEmpty);
                }
                else if (DisplayName.IndexOfAny(DeviceTreeValidationProvider.ForbiddenCharacters.ToCharArray()) >= 0)
                {
                    yield return new Message(MessageLevel.Warning, DeviceTreeValidationProvider.ForbiddenCharactersMessage);
                }
            }
        }

        public void InitializationDone()
        {
        }

        /// <summary>Starts the connection test; there is none to run for these devices.</summary>
        public void Connect()
        {
        }

        public Message GetClosingMessage()
        {
            return null;
        }

        public void FinishWorkInProgress()
        {
            IsWorkInProgress = false;
        }

        public void Commit()
        {
            if (Messages.Any(message => message.Level == MessageLevel.Warning))
            {
                return;
            }

            OnCommit?.Invoke();
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>The model of a VSG device, whose secure connection can be offered or not.</summary>
    public class EditVsgViewModel : EditDeviceViewModel
    {
        public const string SecureConnectionAvailablePropertyName = nameof(SecureConnectionAvailable);

        public EditVsgViewModel(EditMode editMode)
            : base(editMode, DeviceCategory.Vsg, DeviceSubCategory.None)
        {
        }

        public bool SecureConnectionAvailable { get; set; }
    }
}
