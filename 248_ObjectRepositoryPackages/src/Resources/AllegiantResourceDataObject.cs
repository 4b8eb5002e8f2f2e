/*
 * Declares a resource type for files matching *.alg; the framework builds it empty, and the public
 * constructor passes file name, bytes, file creation time and parent straight to
 * ResourceDataObject.
 */
using ObjectRepository.TypeSystem;
using System;

namespace ObjectRepository.Packages.Resources
{
    [DataClass(typeof(ResourcePackage))]
    public class AllegiantResourceDataObject : ResourceDataObject
    {
        private AllegiantResourceDataObject()
            : base()
        {
        }
        public AllegiantResourceDataObject(string filename,
                byte[] data,
                DateTime fileCreationTimeUtc,
                BaseResourceDataObject parent)
            : base(filename, data, fileCreationTimeUtc, parent)
        {
        }

        public override string SupportedFileExtensions
        {
            get
            {
                return "*.alg";
            }
        }

    }

}
