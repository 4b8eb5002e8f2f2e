/*
 * Abstract root of the importable resource types: the protected constructor fills the shared
 * members from a file and links the new object to a parent, while each subclass names the file
 * patterns it accepts. Parent is persisted as a dependency binding to another resource node such
 * as the root. DeepRename renames a resource and pushes the new name to the resource owners in the
 * broker that point at it.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Infrastructure.ArgumentGuard;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using ObjectRepository.Types;
using System;
using System.IO;
using System.Reflection;

namespace ObjectRepository.Packages.Resources
{
    /// <summary>
    /// Root class for resource data objects. 
    /// </summary>
    [DataClass(typeof(ResourcePackage), SecurityCheck = Secured.None)]
    public abstract class ResourceDataObject : BaseResourceDataObject, IResourceDataObject
    {
        #region Construction

        protected ResourceDataObject(string filename,
                            byte[] data,
                            DateTime fileCreationTimeUtc,
                            BaseResourceDataObject parent)
            : base()
        {
            FileName = filename;
            // A null file name, as the view and camera-state resources pass, leaves the display
            // name for the subclass to set; otherwise only the last path part is kept, so
            // C:\sounds\bell.wav becomes bell.wav.
            if (filename != null)
            {
                this._DisplayName = Path.GetFileName(filename);
            }
            Data = data;
            FileCreationTimeUtc = fileCreationTimeUtc;
            ImportTimeUtc = DateTime.UtcNow;
            Parent = parent;
        }

        public ResourceDataObject() //needed by framework 
        {
        }

        #endregion


        #region DataMembers

        /// <summary>
        /// Gets or sets the parent resource of this resource.
        /// </summary>
        [DataMember(Binding.Dependency)]
        public BaseResourceDataObject Parent
        {
            get { return (BaseResourceDataObject)(DataObject)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Semicolon-separated wildcard patterns such as "*.wav;*.mp3"; types not imported from
        /// files return an empty string.
        /// </summary>
        public abstract string SupportedFileExtensions
        {
            get;
        }


        public static bool DeepRename(IObjectBroker broker, ResourceDataObject res, string newName)
        {
            if (res == null)
            {
                throw new ArgumentNullException("res", "ResourceDataObject res must not be null");
            }
            if (string.IsNullOrEmpty(newName))
            {
                throw new ArgumentNullException("newName", string.Format("New name of the resource must not be null or empty. The value was: {0}", newName));
            }
            bool wasRenamed = false;
            // An unchanged name returns false without visiting owners. Owners match by reference,
            // and true comes back only if an owner name changed: with two owners of res, one
            // already named newName, cnt ends at 1 and the result is true, while renaming the
            // resource alone gives false.
            if (res.DisplayName != newName)
            {
                res.DisplayName = newName;
                IExtent filteredResourceOwners = broker[typeof(IResourceOwner)];
                int cnt = 0;
                foreach (IResourceOwner owner in filteredResourceOwners)
                {
                    if (owner.Resource == res)
                    {
                        CoreDataObject dataObj = owner  as CoreDataObject;
                        if (dataObj != null && dataObj.DisplayName != newName)
                        {
                            dataObj.DisplayName = newName;
                            cnt++;
                        }
                    }
                }
                wasRenamed = cnt > 0;
            }
            return wasRenamed;
        }

        #endregion

        #region IResourceDataObject

        Guid IResourceDataObject.ServerId
        {
            get
            {
                return ServerId;
            }
        }

        #endregion
    }
}
