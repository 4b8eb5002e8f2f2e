/*
 * Resource type for documents imported from web archive, HTML, text or shortcut files, which also
 * exposes itself through the displayable and document interfaces of the device API. Construction
 * is left to ResourceDataObject, which stores the file name, bytes, timestamps and parent. Two
 * extra persisted members, UserName and Password, are kept with the document as strings. The
 * displayable identity comes from the object's own Id and ServerId, and the document interface
 * hands back the object itself as its resource.
 */
using ObjectRepository.TypeSystem;
using System;
using System.Reflection;

namespace ObjectRepository.Packages.Resources
{
    /// <summary>
    /// Implementation of web pages and HTML's as user defined documents which can be
    /// presented within the Video Client and integrated into the monitor walls.
    /// </summary>
    [DataClass(typeof(ResourcePackage))]
    public class DocumentResourceDataObject : ResourceDataObject, Ixdalin.Cctv.DeviceApi.IDisplayable, Ixdalin.Cctv.DeviceApi.IDocument
    {
        #region Construction

        // private standard constructor needed by framework 
        private DocumentResourceDataObject()
            : base()
        {
        }


        public DocumentResourceDataObject(string filename,
                                            byte[] data,
                                            DateTime fileCreationTimeUtc,
                                            BaseResourceDataObject parent)
            : base(filename, data, fileCreationTimeUtc, parent)
        {
        }

        #endregion


        #region DataMembers

        [DataMember()]
        public string UserName
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember()]
        public string Password
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }
        #endregion


        #region ResourceDataObject

        public override string SupportedFileExtensions
        {
            get
            {
                return "*.mht;*.html;*.htm;*.txt;*.url"; // in the order of usability
            }
        }

        #endregion


        #region IDisplayable

        /// <summary>
        /// Implemented explicitly, so this InstanceId is reachable only through an IDisplayable
        /// reference; each read builds a new value from Id and ServerId.
        /// </summary>
        Ixdalin.Utilities.InstanceId Ixdalin.Cctv.DeviceApi.IDisplayable.InstanceId
        {
            get
            {
                return new Ixdalin.Utilities.InstanceId(Id, ServerId);
            }
        }

        #endregion

        #region IResourceDataObject

        public Ixdalin.Cctv.DeviceApi.IResourceDataObject GetResource()
        {
            return this;
        }

        #endregion
    }
}
