namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf.Devices.GlobalChapPassword
{
    using Ixdalin.Frontend.Framework.Wpf;
    using Ixdalin.Infrastructure.ArgumentGuard;
    using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.GlobalChapPassword;
    using Ixdalin.Vms.Frontend.ConfigClient.UiStrings;

    /// <summary>
    /// ViewModel for DeviceData.
    /// </summary>
    public class DeviceDataViewModel : ModelWrapperViewModel<DeviceDataModel>
    {
        private ChapPasswordStatus status;
        private string? comment;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceDataViewModel"/> class.
        /// </summary>
        /// <param name="deviceDataModel">The device data model.</param>
        /// <param name="globalChapPasswordEditorModel">The global chap password editor model.</param>
        public DeviceDataViewModel(DeviceDataModel deviceDataModel, GlobalChapPasswordEditorModel globalChapPasswordEditorModel)
            : base(deviceDataModel)
        {
            ArgumentGuard.VerifyNullObject(deviceDataModel, nameof(deviceDataModel));
            ArgumentGuard.VerifyNullObject(globalChapPasswordEditorModel, nameof(globalChapPasswordEditorModel));

            // The new password comes from the shared editor model at construction time, so the
            // initial status reflects the password present when the dialog opens.
            var isNewPasswordEmpty = string.IsNullOrEmpty(globalChapPasswordEditorModel.PasswordModel.Password);

            // Unsupported devices are marked once here; this status is overwritten only if the
            // service reports one for them.
            if (!deviceDataModel.IsSupported)
            {
                this.Status = ChapPasswordStatus.NotSupported;
            }
            else
            {
                // AlreadySet requires a non-empty new password, so a device with an empty chap
                // password is not treated as already set just because the new password is also
                // empty.
                this.Status = !isNewPasswordEmpty && deviceDataModel.ChapPassword == globalChapPasswordEditorModel.PasswordModel.Password
                    ? ChapPasswordStatus.AlreadySet
                    : ChapPasswordStatus.None;
            }

            this.Comment = this.GetCommentText(this.status, isNewPasswordEmpty);
        }

        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        /// <value>
        /// The name of the device.
        /// </value>
        public string DeviceDisplayName => this.GetValue(() => this.Model.DeviceDisplayName);

        /// <summary>
        /// Gets the type of the device.
        /// </summary>
        /// <value>
        /// The type of the device.
        /// </value>
        public string DeviceType => this.GetValue(() => this.Model.DeviceTypeDisplayName);

        /// <summary>
        /// Gets the type of the device value.
        /// </summary>
        /// <value>
        /// The type of the device value.
        /// </value>
        public ChapPasswordDeviceTypes DeviceTypeValue => this.GetValue(() => this.Model.ChapPasswordDeviceType);

        /// <summary>
        /// Gets the comment.
        /// </summary>
        /// <value>
        /// The comment.
        /// </value>
        public string? Comment
        {
            get => this.comment;
            set
            {
                // Only real changes raise notifications, so repeated results for the same device
                // do not refresh the row.
                if (this.comment != value)
                {
                    this.comment = value;
                    this.RaisePropertyChanged(nameof(this.Comment));
                }
            }
        }

        /// <summary>
        /// Gets the network address.
        /// </summary>
        /// <value>
        /// The network address.
        /// </value>
        public string NetworkAddress => this.GetValue(() => this.Model.NetworkAddress);

        /// <summary>
        /// Gets the protocol.
        /// </summary>
        /// <value>
        /// The protocol.
        /// </value>
        public string Protocol => this.GetValue(() => this.Model.Protocol);

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        public string UserName => this.GetValue(() => this.Model.UserName);

        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password => this.GetValue(() => this.Model.Password);

        /// <summary>
        /// Gets the chap password.
        /// </summary>
        /// <value>
        /// The chap password.
        /// </value>
        public string ChapPassword
        {
            get => this.GetValue(() => this.Model.ChapPassword);
            // Goes through SetValue, so a change here is tracked and shows up in IsModified.
            set => this.SetValue(value, this.Model.ChapPassword, val => this.Model.ChapPassword = val);
        }

        /// <summary>
        /// Gets the status of chap password operation.
        /// </summary>
        /// <value>
        /// The status of chap password operation.
        /// </value>
        public ChapPasswordStatus Status
        {
            get => this.status;
            set
            {
                if (this.status != value)
                {
                    this.status = value;
                    this.RaisePropertyChanged(nameof(this.Status));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is applying canceled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is applying canceled; otherwise, <c>false</c>.
        /// </value>
        public bool IsApplyingCanceled { get; set; }

        /// <summary>
        /// Gets the comment text for <see cref="ChapPasswordStatus"/>.
        /// </summary>
        /// <param name="passwordStatus">The password status.</param>
        /// <param name="isChapPasswordEmpty">if set to <c>true</c> [is chap password empty].</param>
        /// <returns>Comment text for chap password <see cref="ChapPasswordStatus"/>.</returns>
        public string? GetCommentText(ChapPasswordStatus passwordStatus, bool isChapPasswordEmpty)
        {
            // None and Canceled fall through to an empty comment; Canceled devices get their text
            // from the editor view model.
            switch (passwordStatus)
            {
                case ChapPasswordStatus.Error:
                    return CommonWpf.SetChapPasswordFailed;
                case ChapPasswordStatus.NotSupported:
                    return CommonWpf.SetChapPasswordNotSupported;
                case ChapPasswordStatus.Success:
                    return string.Empty;
                case ChapPasswordStatus.AlreadySet:
                    // With an empty new password the "no changes required" text is used; the final
                    // empty branch is never reached because the flag is either true or false.
                    return !isChapPasswordEmpty ? CommonWpf.SetChapPasswordAlreadySet : isChapPasswordEmpty ? CommonWpf.SetChapPasswordAlreadySetNoChangesRequired : string.Empty;
            }

            return string.Empty;
        }
    }
}
