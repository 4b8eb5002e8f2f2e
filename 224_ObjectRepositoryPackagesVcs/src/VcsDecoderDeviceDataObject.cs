/*
 * Describes a decoder device in the Vcs package as a data object. Its persisted settings, marked
 * DataMember, live in the base class's value store, and each is reached through the indexer keyed
 * by the MethodInfo of the running accessor. Some values are fixed or derived instead of stored:
 * the user name is always "service", Protocol follows SecureConnection, and CmlibConnection builds
 * a connection URL from Protocol, the inherited Credentials and NetworkAddress. The
 * IProtectedDevice authentication state is passed straight through to the base implementation.
 */
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Vcs
{
    [DataClass(typeof(VcsPackage))]
    public class VcsDecoderDeviceDataObject : VideoSDKDecoderDataObject, IVcsPasswordDevice
    {
        /// <summary>
        /// Always reports "service"; the empty setter discards whatever is assigned, so this member
        /// never holds another name.
        /// </summary>
        [DataMember]
        public override string UserName
        {
            get
            {
                return ("service");
            }
            set
            {
            }


        }

        [DataMember]
        public string UserPassword
        {
            // Reads from the base value store keyed by the MethodInfo of the running accessor; the
            // other stored properties in this class use the same indexer pattern.
            get { return (string)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }

        }

        [DataMember]
        public string DestinationPassword
        {
            get { return (string)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }

        }

        [DataMember]
        public override string Protocol
        {
            get
            {
                // Read-only and derived, not stored: SecureConnection false gives "rcpp" and true
                // gives "https", which CmlibConnection then uses as the URL scheme.
                if (!SecureConnection)
                {
                    return "rcpp";
                }
                else
                {
                    return "https";
                }
            }
        }

        [DataMember]
        public override string ProgId
        {
            get { return (string)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public byte[] Configuration
        {
            get { return (byte[])this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        public bool HasAudio
        {
            get
            {
                // Not a DataMember, so it is recomputed from AudioDevices on each read: true when
                // at least one audio device is listed, false for an empty list.
                return this.AudioDevices.Count > 0;
            }
        }

        [DataMember]
        public override string FriendlyName
        {
            get { return (string)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }

        [DataMember]
        public int ProductId
        {
            get { return (int)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int VariantId
        {
            get { return (int)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int BicomId
        {
            get { return (int)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool SupportsVolumeSetting
        {
            get { return (bool)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool IsGenericDevice
        {
            get { return (bool)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        public string CmlibConnection
        {
            get
            {
                return this.Protocol + "://" + this.Credentials.UserName + ":" + this.Credentials.Password + "@" + this.NetworkAddress;
            }
        }

        [DataMember]
        public bool SecureConnection
        {
            get { return (bool)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool OnlySupportsRcpp
        {
            get { return (bool)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }
        [DataMember]
        public bool IsBarcoMonitorWall
        {
            get { return (bool)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
        }
        /// <summary>
        /// Not stored: it mirrors IsBarcoMonitorWall, so changing that flag changes this one.
        /// </summary>
        public bool CheckOnlyConnection
        {
            //Barco Wall monitor doesn't have protection, and therefore have infinite number of connections.
            get
            {
                return this.IsBarcoMonitorWall;
            }
        }

        /// <summary>
        /// Explicit IProtectedDevice implementation that forwards both accessors to
        /// base.CanAuthenticate, so callers using the interface and callers using the class read
        /// and write the same state.
        /// </summary>
        AuthenticationState IProtectedDevice.CanAuthenticate
        {
            get
            {
                return base.CanAuthenticate;
            }
            set
            {
                base.CanAuthenticate = value;
            }
        }
    }
}
