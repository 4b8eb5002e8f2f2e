/*
 * Backs the network adapter settings dialog. The editor view model wraps the editor model, builds
 * one wrapper per adapter and maps the selected wrapper to and from the model's
 * SelectedNetworkAdapter. The selection and the Category drive HasError, which blocks Save. Save
 * accepts the changes, passes the chosen adapter to the model provider and closes the window,
 * while Cancel rejects the changes and closes it. The factory builds the editor from the
 * provider's own model.
 */
namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf.Devices.NetworkAdapter
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using Ixdalin.Frontend.Framework.Wpf;
    using Ixdalin.Frontend.Framework.Wpf.Controls;
    using Ixdalin.Infrastructure.ArgumentGuard;
    using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.NetworkAdapter;

    /// <summary>
    /// ViewModel for the 'Network adapter settings' dialog: the server's adapters, the chosen one and the message
    /// about the settings service.
    /// </summary>
    public class NetworkAdapterEditorViewModel : ModelWrapperViewModel<NetworkAdapterEditorModel>
    {
        private readonly INetworkAdapterEditorModelProvider modelProvider;
        private string message;
        private CommonInfoCategory category;
        private bool hasError;

        public NetworkAdapterEditorViewModel(NetworkAdapterEditorModel model, INetworkAdapterEditorModelProvider modelProvider)
            : base(model)
        {
            // The base constructor has already received the model; this check stops a null model
            // before model.NetworkAdapters is read below.
            ArgumentGuard.VerifyNullObject(model, nameof(model));

            this.modelProvider = modelProvider;
            // The list is built only once, so adapters added to the model later do not appear in
            // it.
            this.AvailableNetworkAdapters = new ObservableCollection<NetworkAdapterViewModel>(
                model.NetworkAdapters.Select(adapter => new NetworkAdapterViewModel(adapter)));
            // Save can run only while HasError is false.
            this.SaveCommand = new DelegateCommand(this.OnSave, () => !this.HasError);
            this.CancelCommand = new DelegateCommand(this.OnCancel);
            // Closes through the system close command only when that command can execute;
            // CloseWindow can be set internally, so the way the window closes can be replaced.
            this.CloseWindow = () =>
            {
                if (SystemCommands.CloseWindowCommand.CanExecute(null, null))
                {
                    SystemCommands.CloseWindowCommand.Execute(null, null);
                }
            };
        }

        public ObservableCollection<NetworkAdapterViewModel> AvailableNetworkAdapters { get; }

        public NetworkAdapterViewModel SelectedNetworkAdapterViewModel
        {
            // Matched by reference against the model's selected adapter; returns null when nothing
            // is selected or when the selected adapter is not in the list.
            get => this.AvailableNetworkAdapters.FirstOrDefault(adapter => adapter.Model == this.Model.SelectedNetworkAdapter);
            set
            {
                // Stores the chosen wrapper's model; a null value clears the model's selection.
                this.SetValue(value?.Model, this.Model.SelectedNetworkAdapter, adapter => this.Model.SelectedNetworkAdapter = adapter);
                // The placeholder entry keeps the dialog in error until a real adapter is chosen.
                this.HasError = this.Category == CommonInfoCategory.Error || value?.AdapterId == NetworkAdapterModel.StrSelectOne;
            }
        }

        public string Message
        {
            get => this.message;
            set => this.SetProperty(ref this.message, value);
        }

        public CommonInfoCategory Category
        {
            get => this.category;
            // Setting Category alone does not recompute HasError; the new category only takes
            // effect on the next change of selection.
            set => this.SetProperty(ref this.category, value);
        }

        public bool HasError
        {
            get => this.hasError;
            set => this.SetProperty(ref this.hasError, value);
        }

        public DelegateCommand SaveCommand { get; }

        public DelegateCommand CancelCommand { get; }

        internal Action CloseWindow { get; set; }

        private void OnSave()
        {
            // Changes are accepted before the provider saves, so the model already holds the final
            // selection when it is saved.
            this.AcceptChanges();
            this.modelProvider.Save(this.Model.SelectedNetworkAdapter);
            this.CloseWindow();
        }

        private void OnCancel()
        {
            this.RejectChanges();
            this.CloseWindow();
        }
    }

    /// <summary>One adapter of the dialog's list.</summary>
    public class NetworkAdapterViewModel : ModelWrapperViewModel<NetworkAdapterModel>
    {
        public NetworkAdapterViewModel(NetworkAdapterModel model)
            : base(model)
        {
        }

        /// <summary>
        /// Each property reads through GetValue from the wrapped adapter model.
        /// </summary>
        public string AdapterId => this.GetValue(() => this.Model.AdapterId);

        public string AdapterType => this.GetValue(() => this.Model.AdapterType);

        public string NetworkAdapterName => this.GetValue(() => this.Model.NetworkAdapterName);

        public string LocalHostIPv4Address => this.GetValue(() => this.Model.LocalHostIPv4Address);
    }

    /// <summary>
    /// ViewModel factory for the 'Network adapter settings' dialog.
    /// </summary>
    public class NetworkAdapterEditorViewModelFactory : INetworkAdapterEditorViewModelFactory
    {
        /// <inheritdoc />
        public ModelWrapperViewModel<NetworkAdapterEditorModel> CreateNetworkAdapterViewModel(INetworkAdapterEditorModelProvider modelProvider)
        {
            // A null provider is refused here, before its Model is read for the constructor.
            ArgumentGuard.VerifyNullObject(modelProvider, nameof(modelProvider));

            return new NetworkAdapterEditorViewModel(modelProvider.Model, modelProvider);
        }
    }
}
