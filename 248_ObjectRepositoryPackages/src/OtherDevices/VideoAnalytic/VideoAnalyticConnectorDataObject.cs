/*
 * Describes a video analytics connector reached over the network. It stores an address, a login, a
 * path and an assignment state. Its credentials and instance id are built from stored values on
 * each read. Its ApplicationId is a fixed constant, the same for every instance.
 */
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using Ixdalin.Utilities;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using System.Net;
using System.Reflection;

namespace ObjectRepository.Packages.OtherDevices.VideoAnalytic
{
    [DataClass(typeof(OtherDevicesPackage))]
    public class VideoAnalyticConnectorDataObject : DeviceDataObject, INetworkDevice, IAssignable, IVideoAnalyticsConfiguration, IDisplayable
    {
        /// <summary>
        /// ApplicationId returns this as-is, so changing it changes the id reported by every
        /// connector.
        /// </summary>
        private const string ApplicationIdName = "VIDEOANALYTICS";

        public string ApplicationId
        {
            get { return ApplicationIdName; }
        }

        [DataMember]
        public string NetworkAddress
        {
            get {
                return (string)this[MethodBase.GetCurrentMethod()];
            }
            set {
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value;
            }
        }

        public NetworkCredential Credentials
        {
            get
            {
                // Built from the stored UserName and Password on each read, so a change to either
                // shows up the next time Credentials is read.
                return new NetworkCredential(this.UserName, this.Password);
            }
        }

        [DataMember]
        public string UserName
        {
            get
            {
                return (string)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value;
            }
        }

        [DataMember]
        public string Password
        {
            get
            {
                return (string)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value;
            }
        }

        [DataMember]
        public string Path
        {
            get
            {
                return (string)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value;
            }
        }

        [DataMember]
        public AssignmentState AssignmentState
        {
            get
            {
                // Stored as int and cast back to the enum on read.
                return (AssignmentState)(int)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)(int)value;
            }
        }

        public InstanceId InstanceId
        {
            get
            {
                // Combined from the inherited Id and ServerId each time it is read.
                return new InstanceId(this.Id, this.ServerId);
            }
        }
    }
}
