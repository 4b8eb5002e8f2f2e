/*
 * Models a digital I/O box as a repository data object. The box type and network address are
 * persisted in the base indexer, and inputs and relays are kept as composite child collections.
 * The box's input and relay children read its network address and credentials through their
 * Parent. Credentials is not stored: each read returns a new empty NetworkCredential.
 */
using System.Net;
using System.Reflection;
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Adam
{
    [DataClass(typeof(AdamPackage), TypeKey = "DigitalIOBoxDataObject")]
    public class AdamDataObject : DeviceDataObject, INetworkDevice
    {
        [DataMember]
        public int AdamBoxType
        {
            // The key for the base indexer is the accessor that is running, from
            // MethodBase.GetCurrentMethod(). So each property stores its own value, with no key
            // string to keep in step.
            get { return (int)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string NetworkAddress
        {
            get { return (string)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        public NetworkCredential Credentials
        {
            get { return new NetworkCredential(); }
        }

        [Child]
        [DataMember(typeof(AdamInputDataObject), Binding.Composite)]
        public ValueCollection<AdamInputDataObject> Inputs
        {
            // Each read builds a new ValueCollection over the stored value, with this box as
            // owner. Callers get a fresh wrapper every time, not a cached one.
            get { return new ValueCollection<AdamInputDataObject>(base[MethodBase.GetCurrentMethod()], this); }
        }

        [Child]
        [DataMember(typeof(AdamRelayDataObject), Binding.Composite)]
        public ValueCollection<AdamRelayDataObject> Relays
        {
            get { return new ValueCollection<AdamRelayDataObject>(base[MethodBase.GetCurrentMethod()], this); }
        }
    }
}
