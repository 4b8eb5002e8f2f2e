using System.Reflection;
using ObjectRepository.Packages.Resources;
using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.Core;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;

namespace ObjectRepository.Packages.Documents
{
    /// <summary>
    /// Data package, under governance of VMS DataKernel
    /// VMS ... Video Management System
    /// 
    /// The DataPackage stores permanent data or information about a subject - in this case Documents
    /// </summary>
    [DataPackage(MajorVersion = 1, MinorVersion = 0)]
    public class DocumentPackage
    {
    }

    /// <summary>
    /// The document data object defines an external file for which the 
    /// Video-Management-System (VMS) holds a permanently stored 
    /// resource and systemwide uniform identifier (name and description).
    /// </summary>
    [DataClass(typeof(DocumentPackage))]
    public class DocumentDataObject : CoreDataObject, IDisplayable, IResourceOwner, IDocument
    {
        /// <summary>
        /// Resource stores the external file
        /// </summary>
        [DataMember]
        public ResourceDataObject Resource
        {
            get { return (ResourceDataObject)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        #region IDisplayable Members

        /// <summary>
        /// Implemented explicitly, so InstanceId is only visible through an IDisplayable reference.
        /// </summary>
        InstanceId IDisplayable.InstanceId
        {
            get { return new InstanceId(Id, ServerId); }
        }
        #endregion

        /// <summary>
        /// This property is only for display purposes.
        /// </summary>
        [DataMember]
        public string Description
        {
            get { return (string)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }
        #region IResourceOwner Members

        /// <summary>
        /// Returns the IResourceDataObject this IResourceOwner holds.
        /// </summary>
        /// <returns>A valid IResourceDataObject or null if there is none.</returns>
        public IResourceDataObject GetResource()
        {
            // Can be null when no resource has been assigned.
            return Resource;
        }

        #endregion
    }
}
