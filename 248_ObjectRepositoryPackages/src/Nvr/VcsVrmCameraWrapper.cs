/*
 * Wraps a CameraDataObject together with the VRM it is shown under, and passes name, address,
 * credentials, assignment state and input number through to the camera. Equality and hashing
 * depend only on the wrapped camera, so wrappers created fresh for each tree query still match
 * each other.
 */
using System.Net;
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Nvr
{
    /// <summary>
    /// Wrapper based class for the camera device node within the configuration tree
    /// of the VRM device node in the GARTEVO configuration.
    /// The wrapper is used to create instances of VcsVrmCameraWrapper that have a reference to their parent VRM
    /// (this is not possible with the IScopedObject pattern).
    /// </summary>
    public class VcsVrmCameraWrapper : INamedObject, IVcsDeviceWithParentVrm, INetworkDevice, IAssignable, IWrapperObject,
        IDeviceWithVideoInput, ICmlibDevice
    {
        /// <summary>
        /// Camera must not be null, since every pass-through member dereferences it.
        /// </summary>
        public VcsVrmCameraWrapper(CameraDataObject camera, BaseVrmDataObject parentVrm)
        {
            Camera = camera;
            ParentVrm = parentVrm;
        }

        #region INamedObject

        public CameraDataObject Camera { get; private set; }

        public string DisplayName
        {
            get { return Camera.DisplayName; }
            set { Camera.DisplayName = value; }
        }

        #endregion

        #region IVcsDeviceWithParentVrm

        public DataObject Device => Camera;

        public BaseVrmDataObject ParentVrm { get; private set; }

        #endregion

        #region IDevice
        public string NetworkAddress { get { return Camera.NetworkAddress; } }

        public NetworkCredential Credentials { get { return Camera.Credentials; } }

        public AssignmentState AssignmentState
        {
            get { return Camera.AssignmentState;  }
            set { Camera.AssignmentState = value; }
        }
        #endregion

        #region IDeviceWithVideoInput
        public int InputNumber
        {
            get { return ((ICamera)Camera).InputNumber; }
        }
        #endregion

        #region IWrapperObject

        public object WrappedObject { get { return Camera; } }

        #endregion

        public string CmlibConnection
        {
            get { return $"{Camera.Protocol}://{Credentials.UserName}:{Credentials.Password}@{NetworkAddress}#{InputNumber}"; }
        }

        #region Equals

        /// <summary>
        /// ParentVrm is ignored here, so the same camera under two different VRMs compares equal.
        /// </summary>
        protected bool Equals(VcsVrmCameraWrapper other)
        {
            return Equals(Camera, other.Camera);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The types must match exactly, so an instance of a subclass never equals a wrapper of
            // the base type.
            if (obj.GetType() != GetType()) return false;
            return Equals((VcsVrmCameraWrapper)obj);
        }

        public override int GetHashCode()
        {
            // The hash follows the camera's hash to stay consistent with Equals; it is 0 only for
            // a null camera.
            return Camera?.GetHashCode() ?? 0;
        }
        #endregion
    }
}
