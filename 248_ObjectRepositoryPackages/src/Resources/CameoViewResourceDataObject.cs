using ObjectRepository.TypeSystem;
using System;

namespace ObjectRepository.Packages.Resources
{
    /// <summary>
    /// Current View as part of client application state.
    /// </summary>
    [DataClass(typeof(ResourcePackage))]
    public class CameoViewResourceDataObject : ResourceDataObject
    {
        #region Construction


        // private standard constructor needed by framework 
        private CameoViewResourceDataObject()
            : base()
        {
        }


        /// <summary>
        /// Views are created from client state, not from a file, so FileName stays null and the
        /// display name comes from the caller.
        /// </summary>
        public CameoViewResourceDataObject(string displayName,
                                            byte[] data,
                                            DateTime fileCreationTimeUtc,
                                            BaseResourceDataObject parent)
            : base(null, data, fileCreationTimeUtc, parent)
        {
            _DisplayName = displayName;
        }

        #endregion


        #region ResourceDataObject

        public override string SupportedFileExtensions
        {
            get
            {
                // An empty list blocks import of views from external files.
                return string.Empty; // do not allow import from external files 
            }
        }

        #endregion
    }
}
