/*
 * Resource type for image-map pictures imported from bmp, png, gif or jpg files, which also
 * declares the image-map resource interface of the device API. Both constructors pass straight
 * through to ResourceDataObject, and the parameterless one is private for use by the framework.
 */
using ObjectRepository.TypeSystem;
using System;

namespace ObjectRepository.Packages.Resources
{
    [DataClass(typeof(ResourcePackage))]
    public class ImageMapResourceDataObject : ResourceDataObject, Ixdalin.Cctv.DeviceApi.IImageMapResource
    {
        #region Construction

        // private standard constructor needed by framework 
        private ImageMapResourceDataObject()
            : base()
        {
        }


        public ImageMapResourceDataObject(string filename,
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
                return "*.bmp;*.png;*.gif;*.jpg"; // the order is indicating the priority of use
            }
        }

        #endregion
    }
}
