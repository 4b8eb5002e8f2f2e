/*
 * Turns an existing NVR into a redundant copy of it. The constructor builds the base from the
 * given NVR, keeps that NVR as OriginalDevice, switches on UsePrimaryCameraSettings and moves
 * every storage from the source into this object. AddEncoder skips an encoder that is already
 * listed.
 */
using System.Reflection;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Nvr
{
    [DataClass(typeof(NvrPackage))]
    internal class RedundantNVRDataObject : NVRDataObject
    {
        private readonly DataObject originalDevice;

        /// <summary>
        /// ctor
        /// </summary>
        internal RedundantNVRDataObject(NVRDataObject nvr)
            : base(nvr)
        {
            this.originalDevice = nvr;

            UsePrimaryCameraSettings = true;

            // We have to move the storages, because there is always only one instance of each storage
            foreach ( var storage in nvr.Storages )
            {
                Storages.Add(storage);
            }

            // remove all storages
            nvr.Storages.Clear();
        }

        internal RedundantNVRDataObject() {}

        public DataObject OriginalDevice => originalDevice;

        [DataMember]
        public bool UsePrimaryCameraSettings
        {
            get => (bool)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        public override void AddEncoder(ObjectRepository.Packages.Vms.EncoderDeviceDataObject encoder)
        {
            if ( !Encoders.Contains(encoder) )
            {
                Encoders.Add(encoder);
            }
        }
    }
}
