/*
 * Checks the CHAP password editor view model, built by its factory, against a fake provider,
 * service and validator. It checks how the devices are classed before Apply and what Apply leaves
 * behind when the service reports one success and then cancels. The provider's model already holds
 * the password to set, so Apply uses it without any typing. The validator accepts every password.
 * The service records the password it was given, reports Success for one named device only, and
 * then throws OperationCanceledException. The test can then see which devices become Canceled, how
 * the model is updated and how the list is re-sorted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Utilities;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.GlobalChapPassword;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Validator;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.AddEditDialog;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.GlobalChapPassword;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf.Devices.GlobalChapPassword;
using Ixdalin.Vms.Frontend.ConfigClient.UiStrings;
using Xunit;

namespace Ixdalin.Tests.ConfigClientCommon
{
    /// <summary>The "Set global CHAP password" dialog's view model, made by its factory from the model provider.</summary>
    public class GlobalChapPasswordEditorTests
    {
        /// <summary>
        /// This is the password placed in the editor model and also the third device's current
        /// password, which is why that device is expected as AlreadySet.
        /// </summary>
        private const string NewPassword = "Chap-Secret-12";

        [Fact]
        public void Apply_sets_the_password_on_the_devices_and_marks_those_not_reached_as_canceled()
        {
            // The device order fixes the expected initial statuses: a supported device with
            // another password (None), an unsupported one (NotSupported), and a supported one
            // already holding the new password (AlreadySet).
            var provider = new Provider(
                Device("Recorder", "192.0.2.1", "old", true),
                Device("Old camera", "192.0.2.2", "old", false),
                Device("Decoder", "192.0.2.3", NewPassword, true));
            // Only the device named "Recorder" receives a Success callback before the service
            // throws as if cancelled.
            var service = new Service(reached: "Recorder");
            var viewModel = (GlobalChapPasswordEditorViewModel)new GlobalChapPasswordEditorViewModelFactory(new Mediator())
                .CreateGlobalChapPasswordEditorViewModel(provider, new Validator(), service);

            Assert.Equal(
                new[] { ChapPasswordStatus.None, ChapPasswordStatus.NotSupported, ChapPasswordStatus.AlreadySet },
                viewModel.DeviceDataViewModels.Select(d => d.Status).ToArray());
            Assert.Equal(CommonWpf.SetChapPasswordAlreadySet, viewModel.DeviceDataViewModels[2].Comment);
            Assert.True(viewModel.ApplyCommand.CanExecute(null));
            // The preset password alone does not count as a modification before Apply runs.
            Assert.False(viewModel.IsModified);

            // The service throws synchronously inside this call, so the assertions below need the
            // view model to have dealt with the cancellation by the time Execute returns.
            viewModel.ApplyCommand.Execute(null);

            Assert.Equal(NewPassword, service.Password);
            var recorder = viewModel.DeviceDataViewModels.Single(d => d.DeviceDisplayName == "Recorder");
            Assert.Equal(ChapPasswordStatus.Success, recorder.Status);
            // The Success callback passes the password as its third argument, and the test expects
            // that value written into the first device's model.
            Assert.Equal(NewPassword, provider.Model.DeviceDataModels[0].ChapPassword);
            var notReached = viewModel.DeviceDataViewModels.Where(d => d.DeviceDisplayName != "Recorder").ToList();
            Assert.All(notReached, d => Assert.Equal(ChapPasswordStatus.Canceled, d.Status));
            Assert.All(notReached, d => Assert.Equal("Canceled.", d.Comment));
            // Sorted by status, highest first: the canceled devices, then the one that took the password.
            Assert.Same(recorder, viewModel.DeviceDataViewModels.Last());
            // After the cancelled run the editor counts as modified and no longer reports that it
            // is applying.
            Assert.True(viewModel.IsModified);
            Assert.False(viewModel.IsApplyingPassword);
        }

        /// <summary>
        /// Only the name, address, current CHAP password and support flag vary between devices;
        /// every other constructor argument is the same.
        /// </summary>
        private static DeviceDataModel Device(string name, string address, string chapPassword, bool supported) =>
            new DeviceDataModel(name, "VRM", "rcpp", address, "srvadmin", "pw", ChapPasswordDeviceTypes.PrimaryVrm, null, chapPassword, supported);

        private class Provider : IGlobalChapPasswordEditorModelProvider
        {
            public Provider(params DeviceDataModel[] devices)
            {
                Model = new GlobalChapPasswordEditorModel { PasswordModel = new PasswordEditModel { Password = NewPassword } };
                foreach (var device in devices)
                {
                    Model.DeviceDataModels.Add(device);
                }
            }

            public GlobalChapPasswordEditorModel Model { get; }

            /// <summary>
            /// Any call to Save fails the test, so the apply path must not save through the
            /// provider.
            /// </summary>
            public void Save(GlobalChapPasswordEditorModel model) => throw new InvalidOperationException("not saved here");
        }

        /// <summary>Reaches only the named device, then stops as if cancelled.</summary>
        private class Service : IChapPasswordService
        {
            private readonly string reached;

            public Service(string reached)
            {
                this.reached = reached;
            }

            public string Password { get; private set; }

            /// <summary>
            /// Because this always answers false, the statuses asserted before Apply cannot come
            /// from this method.
            /// </summary>
            public bool IsChapPasswordAlreadySetOrNotSupported(IEnumerable<DeviceDataModel> dataModels, string globalChapPassword) => false;

            public Task SetChapPasswordAsync(string chapPassword, IEnumerable<DeviceDataModel> dataModels,
                Action<DeviceDataModel, ChapPasswordStatus, string> setChapPasswordStatus, CancellationToken cancellationToken)
            {
                Password = chapPassword;
                // Single throws unless exactly one of the passed device models has the reached
                // name, so this also checks that the recorder was handed to the service.
                setChapPasswordStatus(dataModels.Single(d => d.DeviceDisplayName == reached), ChapPasswordStatus.Success, chapPassword);
                // This is thrown before any Task is returned.
                throw new OperationCanceledException();
            }

            public void CancelExecution()
            {
            }
        }

        private class Validator : IChapPasswordValidator
        {
            /// <summary>
            /// Every password passes, so validation never blocks Apply.
            /// </summary>
            public ValidationResult ValidatePassword(string password) => ValidationResult.Success;
        }
    }
}
