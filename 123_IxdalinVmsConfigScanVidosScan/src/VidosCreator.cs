/*
 * Drives a device investigation of a VIDOS NVR and turns its result into VMS data objects.
 * RunInvestigation stores the address, credentials and scan mode in fields, replaces the
 * investigator, attaches the private handlers and starts it. The investigator's Done event then
 * reaches DoneImp, which builds a VidosNvrDTO, checks it according to the mode, hands a
 * VidosNvrEventArgs to the caller's callback and resets the state. The fields describe one run at
 * a time, and a new run or a cancel drops the earlier callback. CreateVidosNvrDataObject later
 * turns a DTO into a VidosNvrDataObject, converting each encoder through the injected function.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.DeviceFactory;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.Cctv.VideoApi.Detection;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Cctv.VideoApi.Utility.Runner;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using log4net;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;

namespace Ixdalin.Vms.Config.Scan.VidosScan {
    /// <summary>
    ///     Use this to create a newly added VIDOS NVR to the VMS.
    /// </summary>
    public class VidosCreator : IVidosCreator {
        private static readonly ILog Logger = LogManager.GetLogger(typeof (VidosCreator));

        /// <summary>
        /// Turns one encoder's device data into an EncoderDeviceDataObject; both
        /// CreateVidosNvrDataObject and CreateVidosNvrEncoder go through it.
        /// </summary>
        private readonly Func<IDeviceData, EncoderDeviceDataObject> createEncoderFunc;
        private readonly IObjectBroker broker;
        private readonly IDeviceInvestigatorFactory investigatorFactory;
        private readonly INetworkAddressValidator networkAddressValidator;
        /// <summary>
        /// Replaced on every RunInvestigation; Hook attaches to it and DoneImp reads its device
        /// list, so it has to be set before either of them runs.
        /// </summary>
        private IDeviceInvestigator currentInvestigator;
        /// <summary>
        /// Address, credentials and mode of the latest run: SafeRun sends them to the investigator
        /// and DoneImp copies them into the result, so changing them while a run is active would
        /// mix two runs in one result.
        /// </summary>
        private string networkAddress;
        private string userName;
        private string userPassword;
        /// <summary>
        /// None means no run is tracked; the field starts as None, the enum's first member, so the
        /// first RunInvestigation skips the cancel step.
        /// </summary>
        private VidosScanMode scanMode;

        /// <summary>
        ///     Creates a <see cref="VidosCreator" /> instance.
        /// </summary>
        /// <param name="broker">Instance of <see cref="ObjectBroker" />, must not be null.</param>
        /// <param name="investigatorFactory">
        ///     Instance of <see cref="IDeviceInvestigatorFactory" />, must not be null.
        /// </param>
        /// <param name="createEncoderFunc">
        ///     The function to create an <see cref="EncoderDeviceDataObject" /> object.
        /// </param>
        public VidosCreator(IObjectBroker broker,
            IDeviceInvestigatorFactory investigatorFactory,
            Func<IDeviceData, EncoderDeviceDataObject> createEncoderFunc,
            INetworkAddressValidator networkAddressValidator) {
            // All four dependencies are required, so a missing one fails here rather than on first
            // use.
            if (broker == null) {
                throw new ArgumentNullException("broker");
            }
            if (investigatorFactory == null) {
                throw new ArgumentNullException("investigatorFactory");
            }
            if (createEncoderFunc == null) {
                throw new ArgumentNullException("createEncoderFunc");
            }
            if (networkAddressValidator == null) {
                throw new ArgumentNullException("networkAddressValidator");
            }
            
            this.broker = broker;
            this.investigatorFactory = investigatorFactory;
            this.createEncoderFunc = createEncoderFunc;
            this.networkAddressValidator = networkAddressValidator;

            Logger.InfoFormat("C'tor");
        }
        
        /// <summary>
        /// Holds only the current run's callback; every path that ends or replaces a run sets it to
        /// null.
        /// </summary>
        private event EventHandler<VidosNvrEventArgs> VidosCreated;

        bool IVidosCreator.RunInvestigation(
            string anetworkAddress,
            string auserName,
            string apassword,
            VidosScanMode ascanMode,
            EventHandler<VidosNvrEventArgs> callback) {
            // Dropping the earlier callback first means only this call's callback can be invoked.
            VidosCreated = null;

            // CancelCurrentInvestigation if we already had a scanMode assigned.
            if (scanMode != VidosScanMode.None) {
                // Detaching before cancelling keeps any event the old investigator raises during
                // or after the cancel from reaching DoneImp.
                Hook(false);
                SafeCancel();
            }
            // A fresh investigator is created on every call, after the one started by an earlier
            // call has been unhooked and cancelled.
            currentInvestigator = investigatorFactory.CreateDeviceInvestigator();

            scanMode = ascanMode;
            networkAddress = anetworkAddress;
            userName = auserName;
            userPassword = apassword;

            // Detaching before attaching guards against the handlers being attached twice, which
            // would run DoneImp twice for one result.
            Hook(false);
            Hook(true);
            VidosCreated += callback;

            // True only means the investigation started; the outcome arrives later through the
            // Done event and the callback.
            if (SafeRun()) {
                return true;
            }

            // On a failed start the state is reset to "no active run", so a later call does not
            // try to cancel this investigator, and the handlers are detached.
            VidosCreated = null;
            scanMode = VidosScanMode.None;

            Hook(false);
            return false;
        }

        /// <summary>
        /// Handlers stay attached here; if the investigator still reports Done, DoneImp finds mode
        /// None and no callback, so it only logs a warning and then detaches them.
        /// </summary>
        void IVidosCreator.CancelInvestigation() {
            VidosCreated = null;
            scanMode = VidosScanMode.None;
            
            SafeCancel();
        }

        /// <summary>
        /// The NVR address also serves as display name. listText only feeds the log: for encoders
        /// at a and b it becomes "a;b".
        /// </summary>
        VidosNvrDataObject IVidosCreator.CreateVidosNvrDataObject(VidosNvrDTO vidosNvrDto) {
            var vidosNvrDataObject = new VidosNvrDataObject {
                DisplayName = vidosNvrDto.NetworkAddress,
                NetworkAddress = vidosNvrDto.NetworkAddress,
                UserName = vidosNvrDto.UserName,
                UserPassword = vidosNvrDto.UserPassword
            };

            var listText = string.Empty;
            foreach (var encoderDataObject in vidosNvrDto.VidosNvrEncoderDeviceDataList) {
                var encoder = createEncoderFunc(encoderDataObject);
                vidosNvrDataObject.Encoders.Add(encoder);
            
                if (listText == string.Empty) {
                    listText = encoder.NetworkAddress;
                }
                else {
                    listText += ";" + encoder.NetworkAddress;
                }
            }
            Logger.InfoFormat("Created VidosNvrDataObject: {0} with Encoders: {1}",
                vidosNvrDataObject.NetworkAddress, listText);
            return vidosNvrDataObject;
        }

        /// <summary>
        /// Public, unlike the other interface members, so it can also be called on the class
        /// directly; it only forwards to the injected function.
        /// </summary>
        public EncoderDeviceDataObject CreateVidosNvrEncoder(IDeviceData deviceData) {
            return createEncoderFunc(deviceData);
        }

        IEnumerable<ValidationIssue> IVidosCreator.ValidateVidosNvr(string address) {
            // Checks the address as a top-level address and returns whatever the validator
            // reports, adding no rules of its own.
            return networkAddressValidator.Validate(
                address,
                AddressTypes.ToplevelByAddress,
                null);
        }

        /// <summary>
        /// Only logs; progress is not forwarded to the callback.
        /// </summary>
        private void OnDeviceInvestigatorProgressChanged(object sender, ProgressEventArgs args) {
            Logger.InfoFormat("{0}: DeviceInvestigator notified progress: {1}", this, args.Progress);
        }

        private void OnDeviceInvestigatorStarted(object sender, EventArgs args) {
            Logger.InfoFormat("{0}: DeviceInvestigator notified started.", this);
        }

        private void OnDeviceInvestigatorDone(object sender, DoneEventArgs args) {
            DoneImp(args);
        }

        /// <summary>
        /// Handles the Done event of the current investigator and relies on the fields set by
        /// RunInvestigation still describing that run.
        /// </summary>
        private void DoneImp(DoneEventArgs e) {
            // The DTO carries the investigator's device list even when Succeeded is false, so the
            // callback can see a partial result.
            var vidosNvrDataTransferObject = new VidosNvrDTO(
                networkAddress, 
                userName, 
                userPassword,
                currentInvestigator.GetDeviceDataList());
            Logger.InfoFormat("{0}: DeviceInvestigator notified done. Succeeded: {1}. VidosNvrDTO: {2}.", this, e.Succeeded, vidosNvrDataTransferObject);

            VidosNvrEventArgs args = null;
            // Only InitialScan and Rescan produce event args; for None, and for Http, which has no
            // case, args stays null and the callback is not called.
            switch (scanMode) {
                case VidosScanMode.InitialScan: {
                        // Check for possibly already existing encoders - do not allow a VIDOS NVR scan then
                        foreach (var encoder in vidosNvrDataTransferObject.VidosNvrEncoderDeviceDataList) {
                            // Matches existing encoders by NetworkAddress against the found
                            // IpAddress. Example: found encoders x and y, with y already
                            // configured, so the loop stops at y, the callback gets a null DTO and
                            // an error naming y, and TryGetVidosNvrDataTransferObject returns
                            // false.
                            var existingEncoder = broker[typeof (VcsEncoderDeviceDataObject)].Filter("NetworkAddress", encoder.IpAddress);
                            if (existingEncoder.Exists()) {
                                // ok, error reason and no vidosNvrDataTransferObject
                                args = new VidosNvrEventArgs(null, String.Format(Resource.ErrorEncoderExists, encoder.IpAddress),VidosScanMode.InitialScan);
                                break;
                            }
                        }

                        // args is still null here only when none of the found encoders already
                        // exists.
                        if (args == null) {
                            if (!e.Succeeded) {
                                args = new VidosNvrEventArgs(vidosNvrDataTransferObject, Resource.ErrorConfigIncomplete, VidosScanMode.InitialScan);
                            }
                            else {
                                args = new VidosNvrEventArgs(vidosNvrDataTransferObject, string.Empty, VidosScanMode.InitialScan);
                            }
                        }
                    break;
                    }
                // A rescan does not check for existing encoders; only the Succeeded flag chooses
                // between ErrorConfigIncomplete and an empty error reason.
                case VidosScanMode.Rescan: {
                    if (!e.Succeeded) {
                        args = new VidosNvrEventArgs(vidosNvrDataTransferObject, Resource.ErrorConfigIncomplete, VidosScanMode.Rescan);
                    }
                    else {
                        args = new VidosNvrEventArgs(vidosNvrDataTransferObject, string.Empty, VidosScanMode.Rescan);
                    }
                    break;
                    }
                case VidosScanMode.None: 
                    Logger.WarnFormat("Unexpected VidosScanMode: {0}.", VidosScanMode.None);
                    break;
            }

            // A run that was cancelled or replaced has no callback left, so its late result is
            // only logged.
            if (VidosCreated != null && args != null) {
                Logger.InfoFormat("Done and notifying listeners. ErrorReason: {0}.", 
                    string.IsNullOrEmpty(args.ErrorReason) ? "<none>" : args.ErrorReason);
                VidosCreated(this, args);
            }
            else {
                Logger.InfoFormat("Done but not notifying listeners.");
            }
            
            // Resetting the mode and detaching ends the run: further events from this investigator
            // are ignored, and the next RunInvestigation skips the cancel.
            VidosCreated = null;
            scanMode = VidosScanMode.None;

            Hook(false);
        }

        /// <summary>
        /// Sends the stored address and credentials to the investigator and starts it. Only
        /// InvalidOperationException becomes false; any other exception reaches the
        /// RunInvestigation caller with the handlers still attached.
        /// </summary>
        private bool SafeRun() {
            try {
                currentInvestigator.Data = new ConnectingData(
                    networkAddress,
                    "rcpp",
                    new NetworkCredential(userName, userPassword),
                    "dteNVR");
                currentInvestigator.Run();
                Logger.InfoFormat("DeviceInvestigation.Run: ok");
                return true;
            }
            catch (InvalidOperationException) {
                // throws if already running or address is null/empty
                Logger.WarnFormat("DeviceInvestigation.Run: InvalidOperationException");
                return false;
            }
        }

        /// <summary>
        /// Lets RunInvestigation and CancelInvestigation cancel without first checking whether the
        /// investigator is running.
        /// </summary>
        private void SafeCancel() {
            try {
                currentInvestigator.Cancel();
                Logger.InfoFormat("DeviceInvestigation.Cancel: ok");
            }
            catch (InvalidOperationException) {
                // throws when not running
                Logger.WarnFormat("DeviceInvestigation.Cancel: InvalidOperationException");
            }
        }

        /// <summary>
        /// Attaches or detaches all three handlers together on the current investigator, so
        /// detaching has to happen before that field is replaced.
        /// </summary>
        private void Hook(bool hookIsTrue) {
            if (hookIsTrue) {
                currentInvestigator.Started += OnDeviceInvestigatorStarted;
                currentInvestigator.Done += OnDeviceInvestigatorDone;
                currentInvestigator.ProgressChanged += OnDeviceInvestigatorProgressChanged;
            }
            else {
                currentInvestigator.Started -= OnDeviceInvestigatorStarted;
                currentInvestigator.Done -= OnDeviceInvestigatorDone;
                currentInvestigator.ProgressChanged -= OnDeviceInvestigatorProgressChanged;
            }
        }

        /// <summary>
        /// Used as the {0} prefix in log lines, giving "&lt;address&gt;/&lt;mode&gt;".
        /// </summary>
        public override string ToString() {
            return string.Format("<{0}>/<{1}>", networkAddress, scanMode);
        }
    }

    /// <summary>
    /// Builds the encoder function from a device factory, passing 0 and null as the other arguments
    /// and casting the result, so a factory result of another type throws InvalidCastException; the
    /// validator is created from the same broker.
    /// </summary>
    internal class VidosCreatorUsingFactory : VidosCreator {
        public VidosCreatorUsingFactory(IObjectBroker broker,
                                        IDeviceInvestigatorFactory investigatorFactory,
                                        IDeviceFactory deviceFactory,
                                        INetworkAddressValidatorFactory networkAddressValidatorFactory)
            : base(broker, investigatorFactory, deviceData => (EncoderDeviceDataObject) deviceFactory.CreateEncoder(deviceData, 0, null),
                                           networkAddressValidatorFactory.Create(broker)) {}
    }
}
