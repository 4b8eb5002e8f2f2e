/*
 * Resource type for plain images imported from bmp or gif files. It adds no data of its own: the
 * public constructor hands file name, bytes, creation time and parent to ResourceDataObject, and
 * the private one is left for the framework.
 */
using ObjectRepository.TypeSystem;
using System;

namespace ObjectRepository.Packages.Resources
{
    [DataClass(typeof(ResourcePackage))]
    public class ImageResourceDataObject : ResourceDataObject
    {
        #region Construction

        // private standard constructor needed by framework 
        private ImageResourceDataObject()
            : base()
        {
        }


        public ImageResourceDataObject(string filename,
                                            byte[] data,
                                            DateTime fileCreationTimeUtc,
                                            BaseResourceDataObject parent)
            : base(filename, data, fileCreationTimeUtc, parent)
        {
        }

        #endregion


        #region ResourceDataObject

        public override string SupportedFileExtensions
        {
            get
            {
                return "*.bmp;*.gif"; // the order is indicating the priority of use
            }
        }

        #endregion
    }
}
