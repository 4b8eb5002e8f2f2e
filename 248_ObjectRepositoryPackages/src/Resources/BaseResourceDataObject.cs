using ObjectRepository.TypeSystem;
using System;
using System.Reflection;

namespace ObjectRepository.Packages.Resources
{
    /// <summary>
    /// Abstract base class for resource data object. This class encapsulates of data members commonly
    /// handled by all resource objects.
    /// </summary>
    [DataClass(typeof(ResourcePackage), SecurityCheck = Secured.None)]
    public abstract class BaseResourceDataObject : Packages.Core.CoreDataObject
    {
        #region DataMembers

        /// <summary>
        /// A comment text which may be associated with each resource object. This comment text
        /// is only visible within the configuration client as part of the resource description.
        /// </summary>
        [DataMember(ClassKey = "ResourceDataObject")]
        public string Description
        {
            // Each data member is stored in the object's member table, keyed by the property
            // accessor currently running.
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Fully qualified name of the physical file this resource object was created from. The same
        /// file can be referenced by several resource objects.
        /// </summary>
        [DataMember(ClassKey = "ResourceDataObject")]
        public string FileName
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Data value which holds the data of the file specified by the filename property.
        /// </summary>
        [DataMember(ClassKey = "ResourceDataObject", IsLarge = true, LazyLoad = true, FetchMode = FetchMode.ObjectFetching)]
        public byte[] Data
        {
            // The data is marked large and lazily loaded, so reading it may fetch the bytes on
            // request instead of holding them with the object.
            get { return (byte[])this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Obsolete; Use ImportTimeUtc. Local time of creation of this resource object.
        /// </summary>
        [DataMember(ClassKey = "ResourceDataObject")]
        public DateTime ImportTime
        {
            // The local value is always derived from the UTC member; the stored obsolete value is
            // written but never read here.
            get { return ImportTimeUtc.ToLocalTime(); }
            internal set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// UTC time of creation of this resource object.
        /// </summary>
        [DataMember(ClassKey = "ResourceDataObject")]
        public DateTime ImportTimeUtc
        {
            get { return (DateTime)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Obsolete; Use FileCreationTimeUtc. Local time of creation of the file this resource was created upon.
        /// </summary>
        [DataMember(ClassKey = "ResourceDataObject")]
        public DateTime FileCreationTime
        {
            // As with ImportTime, the local getter converts the UTC value, and the internal setter
            // only keeps the legacy member filled.
            get { return FileCreationTimeUtc.ToLocalTime(); }
            internal set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// UTC time of creation of the file this resource was created upon.
        /// </summary>
        [DataMember(ClassKey = "ResourceDataObject")]
        public DateTime FileCreationTimeUtc
        {
            get { return (DateTime)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        #endregion


        #region Construction

        protected BaseResourceDataObject()
            : base()
        {
        }

        #endregion
    }
}
