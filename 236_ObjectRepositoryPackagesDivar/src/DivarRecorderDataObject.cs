/*
 * Describes a recorder that owns collections of cameras, relays and inputs and stores the login
 * and address used to reach it. Stored fields go through the base indexer, keyed by each accessor
 * method. Each collection getter wraps the stored value in a new ValueCollection owned by this
 * recorder. Protocol and StreamingProtocol are fixed values, while Credentials and
 * ConnectionString are built from the stored fields each time they are read.
 */
using System.Reflection;

using ObjectRepository;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.TypeSystem;


namespace ObjectRepository.Packages.Divar
{
	[DataClass(typeof(DivarPackage))]
	public class DivarRecorderDataObject : RecorderDataObject, VideoSDKConnectable, INetworkDevice
	{
		#region DataMembers

		[ DataMember(typeof(DivarCameraDataObject), Binding.Composite), Child ]
		public ValueCollection<DivarCameraDataObject> Cameras
		{
			// Every read builds a fresh wrapper and passes this recorder as owner.
			// DivarCameraDataObject.ParentDevice then casts that owner back.
			get { return new ValueCollection<DivarCameraDataObject>(this[MethodBase.GetCurrentMethod()], this); }
		}

		[DataMember(typeof (DivarRelayDataObject), Binding.Composite), Child]
		public ValueCollection<DivarRelayDataObject> Relays
        {
            get { return new ValueCollection<DivarRelayDataObject>(this[MethodBase.GetCurrentMethod()], this); }
        }

		[DataMember]
		public string UserName
		{
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
		}
		[DataMember]
		public string UserPassword
		{
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
		}
		[DataMember]
		public string Protocol
		{
            // Always "http" and has no setter, so ConnectionString always begins with this scheme.
            get { return "http"; }
		}
        [DataMember]
        public string ProgId
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }
		/// <summary>
		/// Not stored: the recorder streams with the cameras' default protocol (TCP).
		/// </summary>
		public Ixdalin.Cctv.DeviceApi.StreamingProtocol StreamingProtocol
		{
			get { return Ixdalin.Cctv.DeviceApi.StreamingProtocol.Tcp; }
		}
		/// <summary>The recorder's user name and password, as the video SDK connects with them.</summary>
		public System.Net.NetworkCredential Credentials
		{
			get { return new System.Net.NetworkCredential(UserName, UserPassword); }
		}
		public string ConnectionString
        {
            get { return string.Format("{0}://{1}:{2}@{3}", Protocol, UserName, UserPassword, NetworkAddress); }
        }
		[DataMember]
		public string NetworkAddress
		{
            get
            {
                return (string)this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
		}

		[DataMember(typeof(DivarInputDataObject), Binding.Composite), Child]
		public ValueCollection<DivarInputDataObject> Inputs
		{
			get { return new ValueCollection<DivarInputDataObject>(this[MethodBase.GetCurrentMethod()], this); }
		}

		#endregion
	}
}
