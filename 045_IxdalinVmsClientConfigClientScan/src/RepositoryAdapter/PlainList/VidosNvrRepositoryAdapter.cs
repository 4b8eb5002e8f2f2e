/*
 * Creates VIDOS NVR objects by running an HTTP investigation against each device's network address
 * and building the NVR from the data it returns. Creation blocks the calling thread until the
 * investigation's callback fires, and a failed investigation yields null. New NVRs are attached to
 * the first NVR structure node found in the broker, not added to the broker directly. The creator
 * is given CreateEncoder so it can build encoder objects from investigated device data.
 */
namespace Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.PlainList
{
    using log4net;
    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Cctv.VideoApi;
    using Ixdalin.Cctv.VideoApi.Device;
    using Ixdalin.Cctv.VideoApi.Detection;
    using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
    using Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.Creators;
    using Ixdalin.Vms.Config.Scan.VidosScan;
    using ObjectRepository;
    using ObjectRepository.Packages.Core;
    using ObjectRepository.Packages.Nvr;
    using ObjectRepository.Packages.Vms;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Adapter which creates VIDOS NVRs using the investigation service
    /// </summary>
    internal class VidosNvrRepositoryAdapter : GenericPlainListRepositoryAdapter<VidosNvrDataObject>
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(VidosNvrRepositoryAdapter));

        /// <summary>
        /// The first VIDOS NVR node in the broker, fetched once in the constructor; First throws
        /// InvalidOperationException when the broker holds none.
        /// </summary>
        private readonly VidosNvrNodeDataObject structureNode;

        private readonly IVidosCreator vidosCreator;

        public VidosNvrRepositoryAdapter(IObjectBroker broker, IDeviceInvestigatorFactory deviceInvestigatorFactory,
            Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator.INetworkAddressValidatorFactory networkAddressValidatorFactory)
            : base(broker, new[] { DeviceCategory.VidosNvr }, networkAddressValidatorFactory)
        {
            // The creator shares the base class's address validator, so both use the same notion
            // of an already known address.
            this.vidosCreator = new VidosCreator(broker, deviceInvestigatorFactory, CreateEncoder, NetworkAddressValidator);
            this.structureNode = broker.GetAllObjects<VidosNvrNodeDataObject>().First();
        }

        public override bool RequiresProgressIndication(ICollection<IAssignedDevice> devices)
        {
            //a VIDOS nvr is created by investigating a single device which is a http connection and thus connecting tothis special nvr thus takes a long time
            return true;
        }

        /// <summary>
        /// Creates a new encoder device data object
        /// </summary>
        /// <param name="d">The device</param>
        /// <returns>The new encoder device</returns>
        private static EncoderDeviceDataObject CreateEncoder(IDeviceData d)
        {
            // Only the address, name, type, audio support and URL come from the investigated data;
            // the remaining arguments are fixed values.
            return (EncoderDeviceDataObject)DataObjectCreator.CreateBvipEncoderDataObject(d.IpAddress, d.DisplayName, d.DeviceTypeId, d.SupportsAudio, 0, d.Url, null, 0);
        }

        protected override VidosNvrDataObject CreateDataObjectRaw(IAssignedDevice device, IProgressIndicator progress)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            VidosNvrDataObject result = null;
            // Set by the callback right after the result is assigned, which releases the blocking
            // wait below with that value.
            var investigationFinished = new ManualResetEvent(false);
            Logger.DebugFormat("investigating {0}", device.NetworkAddress);
            this.vidosCreator.RunInvestigation(device.NetworkAddress, device.UserName, device.Password, VidosScanMode.Http, (_, args) =>
                                                                                                                      {
                                                                                                                          // Runs inside the investigation callback; the
                                                                                                                          // assignment is visible to this method because it
                                                                                                                          // happens before the event is set.
                                                                                                                          result = this.CreateDataObjectAfterInvestigation(args);
                                                                                                                          investigationFinished.Set();
                                                                                                                      });

            // blocking wait for investigation to finish
            // io-exception in rcp-engine will cancel detector exception after some time
            // other exceptions also handled by raising this event
            investigationFinished.WaitOne();

            return result;
        }

        private VidosNvrDataObject CreateDataObjectAfterInvestigation(VidosNvrEventArgs e)
        {
            // If the investigation produced no transfer object, or reported any error reason, the
            // error is logged and the method yields null.
            if (!e.TryGetVidosNvrDataTransferObject(out var dto) || !string.IsNullOrEmpty(e.ErrorReason))
            {
                Logger.ErrorFormat("Could not investigate device. Error reason {0}", e.ErrorReason);
                return null;
            }

            return this.vidosCreator.CreateVidosNvrDataObject(dto);
        }

        protected override void AddObject(VidosNvrDataObject dataObject)
        {
            // Adds the NVR to the structure node's list instead of the broker's top level.
            this.structureNode.Nvrs.Add(dataObject);
        }
    }
}
