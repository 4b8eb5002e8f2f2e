/*
 * Describes a video SDK monitor as stored data. MonitorNumber lives in the object's member store,
 * keyed by the MethodInfo of the running accessor. NetworkAddress is not stored here at all: it is
 * read from and written to the parent, which must implement INetworkDevice.
 */
namespace ObjectRepository.Packages.VideoSDK
{
    using ObjectRepository.Packages.Vms;
    using ObjectRepository.TypeSystem;
    using System;
    using System.Reflection;

    [DataClass(typeof(VideoSDKPackage))]
    public abstract class VideoSDKMonitorDataObject : MonitorDataObject, INetworkDevice
    {
        [DataMember]
        public int MonitorNumber
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        public string NetworkAddress
        {
            get
            {
                // Both the getter and the setter throw NullReferenceException until a parent is
                // set that implements INetworkDevice.
                INetworkDevice device = Parent as INetworkDevice;
                if (device == null)
                    throw new NullReferenceException("Parent is not yet assigned.");
                return device.NetworkAddress;
            }
            set
            {
                INetworkDevice device = Parent as INetworkDevice;
                if (device == null)
                    throw new NullReferenceException("Parent is not yet assigned.");
                device.NetworkAddress = value;
            }
        }
    }
}
