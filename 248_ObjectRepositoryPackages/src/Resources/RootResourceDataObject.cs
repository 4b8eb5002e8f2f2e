using ObjectRepository.TypeSystem;
using System;

namespace ObjectRepository.Packages.Resources
{
    /// <summary>
    /// This class implements the root node of the hierarchical representation 
    /// of all resources. The root can not be renamed and will be only created 
    /// once for a configuration.
    /// </summary>
    [DataClass(typeof(ResourcePackage), SecurityCheck = Secured.None)]
    public class RootResourceDataObject : BaseResourceDataObject
    {
        /// <summary>
        /// Fills every member with a fixed neutral value so the root carries no file data; Install
        /// and Upgrade create it only when none exists.
        /// </summary>
        public RootResourceDataObject()
        {
            FileName = String.Empty;
            Data = new byte[0];
            Description = "RootResource";
            FileCreationTimeUtc = DateTime.MinValue;
            ImportTime = DateTime.MinValue;
            ImportTimeUtc = DateTime.MinValue;
        }
    }
}
