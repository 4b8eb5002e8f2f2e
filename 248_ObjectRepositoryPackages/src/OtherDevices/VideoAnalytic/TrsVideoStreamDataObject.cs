/*
 * Describes one video stream analysed by a TRS device. It holds a stream number, an aggregate link
 * to a camera, four analysis settings that the constructor seeds with defaults, and a composite
 * item listing authorized subject groups. DisplayName and NetworkAddress are not stored here. They
 * are read through the linked camera, so they depend on Camera being set.
 */
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using System.Reflection;

namespace ObjectRepository.Packages.OtherDevices.VideoAnalytic
{
    [DataClass(typeof(OtherDevicesPackage))]
    [AuditTrailClass(DomainCategory.Runtime, "DeviceType_TrsVideoStream", true)]
    public class TrsVideoStreamDataObject : DeviceDataObject
    {
        public TrsVideoStreamDataObject()
        {
            // The defaults go through the setters, so they land in the stored data like any other
            // value; a caller that sets these later simply overwrites them.
            this.RecognitionThreshold = 0.85;
            this.TrackMinimumLength = 4;
            this.MinimumFaceSize = 0.075;
            this.FrameAnalysisRatio = 1.0;
        }

        public override string DisplayName
        {
            get
            {
                // With no camera linked, the name is null.
                return this.Camera?.DisplayName;
            }
            set
            {
                // Without a camera, the new name is dropped silently; with one, the name is
                // written onto the camera, so renaming a stream renames its camera.
                if (this.Camera != null)
                {
                    this.Camera.DisplayName = value;
                }
            }
        }

        [AuditTrailMember(DomainType.NetworkAddress, "NetworkAddress", IncludeMode.OldOnly)]
        public string NetworkAddress
        {
            // Read-only and without DataMember, so it is not stored here; it mirrors the camera's
            // address, or is null when no camera is linked.
            get
            {
                return this.Camera?.NetworkAddress;
            }
        }

        [AuditTrailMember(DomainType.Text, "StreamNumber", IncludeMode.Always)]
        [DataMember]
        public int StreamNumber
        {
            get
            {
                return (int)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value;
            }
        }

        /// <summary>
        /// Bound as aggregate, unlike the composite AuthorizedSubjectGroups below.
        /// </summary>
        [DataMember(Binding.Aggregate)]
        public CameraDataObject Camera
        {
            get
            {
                return (CameraDataObject)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value;
            }
        }

        [AuditTrailMember(DomainType.Text, "RecognitionThreshold", IncludeMode.Always)]
        [DataMember]
        public double RecognitionThreshold
        {
            get
            {
                // Read back with a direct cast to double, matching the double that the constructor
                // and setter write.
                return (double)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value;
            }
        }

        [AuditTrailMember(DomainType.Text, "TrackMinimumLength", IncludeMode.Always)]
        [DataMember]
        public int TrackMinimumLength
        {
            get
            {
                return (int)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value;
            }
        }

        [AuditTrailMember(DomainType.Text, "MinimumFaceSize", IncludeMode.Always)]
        [DataMember]
        public double MinimumFaceSize
        {
            get
            {
                return (double)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value;
            }
        }

        [DataMember]
        [AuditTrailMember(DomainType.Text, "FrameAnalysisRatio", IncludeMode.Always)]
        public double FrameAnalysisRatio
        {
            get
            {
                return (double)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value;
            }
        }

        /// <summary>
        /// Bound as composite; the item it holds keeps its own aggregate collection of subject
        /// groups.
        /// </summary>
        [DataMember(Binding.Composite)]
        public AuthorizedSubjectGroupsDataItem AuthorizedSubjectGroups
        {
            get
            {
                return (AuthorizedSubjectGroupsDataItem)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value;
            }
        }
    }
}
