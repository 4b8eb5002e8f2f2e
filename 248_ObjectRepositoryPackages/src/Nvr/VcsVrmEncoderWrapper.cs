/*
 * Wraps an EncoderDeviceDataObject together with the VRM it is shown under. It passes name,
 * address, credentials, protection state and assignment state through to the encoder, and exposes
 * the encoder's cameras, inputs and relays as child nodes. Camera children are wrapped again on
 * each enumeration and given this wrapper's VRM, so the whole subtree carries the same parent VRM.
 * Equality and hashing use only the encoder.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.Nvr
{
    /// <summary>
    /// Wrapper based class for the encoder device node within the configuration tree
    /// of the VRM device node in the GARTEVO configuration.
    /// The wrapper is used to create instances of VcsVrmEncoderWrapper that have a reference to their parent VRM
    /// (this is not possible with the IScopedObject pattern).
    /// </summary>
    public class VcsVrmEncoderWrapper : INamedObject, IVcsDeviceWithParentVrm, INetworkDevice, IPingable, IProtectedDevice, IWrapperObject,
        IAssignable, ICmlibDevice
    {
        /// <summary>
        /// Encoder must not be null, since every pass-through member reads from it.
        /// </summary>
        public VcsVrmEncoderWrapper(EncoderDeviceDataObject encoder, BaseVrmDataObject parentVrm)
        {
            Encoder = encoder;
            ParentVrm = parentVrm;
        }

        #region INamedObject

        public EncoderDeviceDataObject Encoder { get; private set; }
 
        public string DisplayName
        {
            get { return Encoder.DisplayName; }
            set { Encoder.DisplayName = value; }
        }
        #endregion

        #region child nodes
        [Child]
        public IEnumerable<VcsVrmCameraWrapper> CameraNodes
        {
            // The Select is lazy, so each enumeration creates new camera wrappers. They still
            // compare equal across enumerations, because camera wrapper equality is by camera.
            get { return Encoder.Cameras.Select(camera => new VcsVrmCameraWrapper(camera, ParentVrm)); }
        }

        [Child]
        public IEnumerable<InputDataObject> Inputs
        {
            get { return Encoder.Inputs; }
        }

        [Child]
        public IEnumerable<RelayDataObject> Relays
        {
            get { return Encoder.Relays; }
        }
         #endregion
         #region IVcsDeviceWithParentVrm

        public DataObject Device { get { return Encoder; } }

        public BaseVrmDataObject ParentVrm { get; private set; }
        #endregion

        #region IDevice

        public string NetworkAddress { get { return Encoder.NetworkAddress; } }

        public NetworkCredential Credentials { get { return Encoder.Credentials; } }

        #endregion

        #region IProtectedDevice

        public State State
        {
            get { return Encoder.State; }
            set { Encoder.State = value; }
        }

        /// <summary>
        /// User name and password are read and written on the encoder itself; the wrapper keeps no
        /// copy.
        /// </summary>
        public string UserName
        {
            get { return Encoder.UserName; }
            set { Encoder.UserName = value; }
        }

        public string Password
        {
            get { return Encoder.Password; }
            set { Encoder.Password = value; }
        }
        
        public AuthenticationState CanAuthenticate
        {
            get { return Encoder.CanAuthenticate; }
            set { Encoder.CanAuthenticate = value; }
        }

        #endregion

        #region IWrapperObject

        /// <summary>
        /// Returns Device, which is the same object as Encoder.
        /// </summary>
        public object WrappedObject { get { return Device; } }
        #endregion

        #region IAssignable

        public AssignmentState AssignmentState
        {
            get { return Encoder.AssignmentState; }
            set { Encoder.AssignmentState = value; }
        }

        #endregion
         #region ICmlibDevice
        public string CmlibConnection
        {
            get { return $"{Encoder.Protocol}://{Credentials.UserName}:{Credentials.Password}@{NetworkAddress}"; }
        }
        #endregion
        #region Equals
        /// <summary>
        /// Two wrappers of one encoder are equal even when their ParentVrm values differ.
        /// </summary>
        protected bool Equals(VcsVrmEncoderWrapper other)
        {
            return Equals(Encoder, other.Encoder);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((VcsVrmEncoderWrapper) obj);
        }

        public override int GetHashCode()
        {
            // Kept consistent with Equals: the hash of the encoder, or 0 when the encoder is null.
            return Encoder?.GetHashCode() ?? 0;
        }
        #endregion
    }
}
