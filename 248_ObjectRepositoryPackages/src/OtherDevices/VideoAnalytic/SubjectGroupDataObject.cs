/*
 * Describes a subject group with a name, a display colour, a title and a default-group flag. The
 * name is declared case-insensitive, unique and not null, with empty strings also treated as null.
 * It is written both to this object's stored data and to the base DisplayName. The colour is
 * stored as a Color value rather than through a cast.
 */
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using System.Drawing;
using System.Reflection;

namespace ObjectRepository.Packages.OtherDevices.VideoAnalytic
{
    [DataClass(typeof(OtherDevicesPackage))]
    [AuditTrailClass(DomainCategory.Runtime, "DeviceType_SubjectGroup")]
    public class SubjectGroupDataObject : CoreDataObject
    {
        [AuditTrailMember(DomainType.DisplayName, "SubjectGroupName", IncludeMode.Always)]
        [DataMember(CaseInsensitive = true)]
        [Unique(Instant = true)]
        [NotNull(TriggerStringEmpty = true)]
        public override string DisplayName
        {
            get
            {
                return base.DisplayName;
            }
            set
            {
                // The value is stored under this accessor and also passed to the base, because the
                // getter reads only base.DisplayName; dropping the second line would leave reads
                // returning the old name.
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value;
                base.DisplayName = value;
            }
        }

        [DataMember(typeof(Color))]
        [AuditTrailMember(DomainType.Text, "AlarmColor", IncludeMode.Always, ConverterType.Color)]
        public Color DisplayColor
        {
            get
            {
                // Unlike the other members, the Color is unwrapped with GetValue(typeof(Color))
                // and stored with new ValueAccessor(value) instead of a cast.
                return (Color)this[MethodBase.GetCurrentMethod()].GetValue(typeof(Color));
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = new ValueAccessor(value);
            }
        }

        [DataMember]
        [AuditTrailMember(DomainType.ModificationStamp, "SubjectGroupTitle", IncludeMode.Always)]
        public string Title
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
        public bool IsDefaultGroup
        {
            get
            {
                return (bool)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (ValueAccessor)value;
            }
        }
    }
}
