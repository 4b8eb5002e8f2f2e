/*
 * Describes a camera on an Allegiant matrix as a repository data object. Its values are kept in
 * the base object's indexer, keyed by each accessor's own method, so it has no fields. It reports
 * no dome protocol and gives the base its PhysicalNumber as the input number.
 */
namespace ObjectRepository.Packages.Allegiant
{
    using System;
    using System.Reflection;

    using Ixdalin.Cctv.DeviceApi;
    using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;

    using ObjectRepository.TypeSystem;
    using ObjectRepository.Packages.Vms;

    [DataClass(typeof(AllegiantPackage))]
    public class AllegiantCameraDataObject : CameraDataObject, IAllegiantCamera, ICamera, INetworkDevice, IDomeCamera
    {
        public AllegiantCameraDataObject()
        {
        }

        [DataMember]
        [Unique]
        public int PhysicalNumber
        {
            get => (int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Empty override; the base OnBrokerAdd is not called.
        /// </summary>
        protected override void OnBrokerAdd(ObjectBroker broker)
        {
        }

        [Obsolete("don't use LogicalNumber property any more, use only the Number property now!!!")]
        [DataMember]
        [Unique]
        public int LogicalNumber => Number;

        public override bool HasDomeProtocol => false;

        protected override int InputNumber => PhysicalNumber;
    }
}
