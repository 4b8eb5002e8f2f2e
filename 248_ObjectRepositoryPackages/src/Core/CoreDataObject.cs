/*
 * Base for named core objects. The display name is kept in a protected, case-insensitive, audited
 * data member whose NotNull check also fires on empty strings. The public virtual DisplayName only
 * forwards to that member, so subclasses can override the public face while the stored member
 * stays the same.
 */
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using System;

namespace ObjectRepository.Packages.Core
{
    [DataClass(typeof(CorePackage))]
    public class CoreDataObject : DataObject, INamedObject
    {
        protected CoreDataObject()
        {
            // Placeholder, so objects built through this constructor start with a non-empty
            // display name.
            _DisplayName = "UNKNOWN!";
        }

        [Obsolete("CDO.Name: use the display name ctor instead")]
        protected CoreDataObject(string name, string displayname)
        {
        }

        protected CoreDataObject(string displayname)
        {
            _DisplayName = displayname;
        }


        public Guid Id
        {
            get { return (Guid)GetObjectId(this); }
        }


        [AuditTrailMember(DomainType.System, "DisplayName")]
        [DataMember(TypeKey = "DisplayName", CaseInsensitive = true)]
        [NotNull(TriggerStringEmpty = true)]
        protected string _DisplayName
        {
            get { return (string)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; }
        }


        [DataMemberReference]
        public virtual string DisplayName
        {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }


        public override string ToString()
        {
            return DisplayName;
        }
    }
}
