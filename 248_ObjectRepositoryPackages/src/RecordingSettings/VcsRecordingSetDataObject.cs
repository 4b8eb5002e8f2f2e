/*
 * Describes a named, persistent recording set that owns a composite list of
 * VcsRecordingPlanDataObject plans. IsUserDefined is fixed at construction: the public constructor
 * always passes true, and only code inside the assembly can create a set with false. The migration
 * expands only sets where this flag is true.
 */
using System.Reflection;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Packages.RecordingSettings
{
    [DataClass(typeof(RecordingSettingsPackage))]
    [AuditTrailClassAttribute(DomainCategory.CamerasAndRecording, "ScheduledRecordingSettings")]
    public class VcsRecordingSetDataObject : CoreDataObject
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        protected VcsRecordingSetDataObject()
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="displayName"></param>
        public VcsRecordingSetDataObject(string displayName)
            : this(displayName, true)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="displayName"></param>
        /// <param name="userDefined"></param>
        internal VcsRecordingSetDataObject(string displayName, bool userDefined)
            : base(displayName)
        {
            // The setter is private, so this constructor is the only place where the flag is
            // written.
            IsUserDefined = userDefined;
        }

        [DataMember]
        public bool IsDefault
        {
            get
            {
                return (bool)this[MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[MethodInfo.GetCurrentMethod()] = value;
            }
        }

        [DataMember]
        public bool IsUserDefined
        {
            get
            {
                return (bool)this[MethodInfo.GetCurrentMethod()];
            }
            private set
            {
                this[MethodInfo.GetCurrentMethod()] = value;
            }
        }

        [DataMember(typeof(VcsRecordingPlanDataObject), Binding.Composite, FetchMode = FetchMode.ListObjectsFetching)]
        public ValueCollection<VcsRecordingPlanDataObject> Settings
        {
            get
            {
                // Each read builds a new ValueCollection wrapper over the stored value and this
                // owner. Adding through it, as the migration does, works on the set's stored
                // plans.
                return new ValueCollection<VcsRecordingPlanDataObject>(this[MethodInfo.GetCurrentMethod()], this);
            }
        }
    }
}
