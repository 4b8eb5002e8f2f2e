/*
 * Base for composite child items that record the DataObject owning them and expose their object id
 * as a Guid. The Composite interface reaches the same stored Owner value.
 */
using ObjectRepository.TypeSystem;
using System;

namespace ObjectRepository.Packages.Core
{
    [DataClass(typeof(CorePackage))]
    public class CoreDataItem : DataObject, Composite
    {
        public Guid Id
        {
            get { return (Guid)GetObjectId(this); }
        }


        [DataMember]
        public DataObject Owner
        {
            get { return (DataObject)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; }
        }

        object Composite.Owner
        {
            get
            {
                return Owner;
            }
            set
            {
                // A value that is not a DataObject is stored as a null owner.
                Owner = value as DataObject;
            }
        }
    }
}
