namespace Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.PlainList
{
    using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
    using Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.Creators;
    using ObjectRepository;
    using ObjectRepository.Packages.Vms;

    /// <summary>
    /// Adapter which creates decoder devices
    /// </summary>
    internal class DecoderRepositoryAdapter : GenericPlainListRepositoryAdapter<DecoderDeviceDataObject>
    {
        /// <summary>
        /// <see cref="DecoderRepositoryAdapter"/>
        /// </summary>
        /// <param name="broker">See base class for details</param>
        /// <param name="networkAddressValidatorFactory">See base class for details</param>
        public DecoderRepositoryAdapter(IObjectBroker broker, Config.ConfigClient.Infrastructure.NetworkAddressValidator.INetworkAddressValidatorFactory networkAddressValidatorFactory)
            : base(broker, new[] { DeviceCategory.Decoder }, networkAddressValidatorFactory)
        {
        }

        /// <summary>
        /// Creates a decoder.
        /// </summary>
        /// <param name="device">The device to add.</param>
        /// <param name="progress">See base class for details</param>
        /// <returns>Data object of newly added decoder</returns>
        protected override DecoderDeviceDataObject CreateDataObjectRaw(IAssignedDevice device, IProgressIndicator progress)
        {
            // The decoder needs no investigation or extra device action, so the scanned data is
            // converted straight away.
            return DataObjectCreator.CreateDecoderDataObject(device);
        }
    }
}
