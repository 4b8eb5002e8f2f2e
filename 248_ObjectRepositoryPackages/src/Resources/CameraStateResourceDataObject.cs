using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using ObjectRepository.TypeSystem;
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace ObjectRepository.Packages.Resources
{
    /// <summary>
    /// CameraState implementation using resource data.
    /// </summary>
    [DataClass(typeof(ResourcePackage))]
    public class CameraStateResourceDataObject : ResourceDataObject, IDisplayable
    {

        #region Construction

        // private standard constructor needed by framework 
        private CameraStateResourceDataObject()
            : base()
        {
        }


        /// <summary>
        /// Snapshots have no source file, so the file name passed to the base is null and the
        /// display name is set from the argument instead.
        /// </summary>
        public CameraStateResourceDataObject(string displayName, byte[] data, DateTime fileCreationTimeUtc, BaseResourceDataObject parent)
            : base(null, data, fileCreationTimeUtc, parent)
        {
            _DisplayName = displayName;

            //
            // Extract camera id from snapshot data
            //
            string xmlString = Encoding.UTF8.GetString(data);
            // The snapshot may be an XML fragment without a single root element, so the reader is
            // created with fragment conformance and an empty namespace context.
            XmlParserContext context = new XmlParserContext(null, new XmlNamespaceManager(new NameTable()), null, XmlSpace.None);
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ConformanceLevel = ConformanceLevel.Fragment;

            using (XmlReader xmlReader = XmlReader.Create(new StringReader(xmlString), settings, context))
            {
                while (xmlReader.Read())
                {
                    // Only the first InstanceId element is used; the loop stops after it. If none
                    // is found, both ids stay Guid.Empty.
                    if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name.Equals("InstanceId", StringComparison.OrdinalIgnoreCase))
                    {
                        //<InstanceId objectId="ECD9F714-0000-0000-6EB8-6D005E205124" serverId="0F3E20D8-536E-4DD1-86C9-AEC62E13C99A"/>
                        var objectId = xmlReader.GetAttribute("objectId");
                        var serverId = xmlReader.GetAttribute("serverId");
                        // Guid.Parse throws if either attribute is missing or malformed, so a
                        // snapshot without valid ids cannot be constructed.
                        CameraId = Guid.Parse(objectId);
                        CameraServerId = Guid.Parse(serverId);
                        break;
                    }
                }
            }
        }

        #endregion

        #region ResourceDataObject

        public override string SupportedFileExtensions
        {
            get
            {
                // An empty list means no external file can be imported as this resource type.
                return string.Empty; // do not allow import from external files 
            }
        }

        #endregion

        #region IDisplayable

        private Guid cameraId;
        private Guid cameraServerId;

        /// <summary>
        /// Read out of the snapshot by the public constructor. An object loaded from its broker through
        /// the framework constructor has not read them, so a detached copy built from its stored Data
        /// reads them on each access.
        /// </summary>
        public Guid CameraId
        {
            get { return cameraId == Guid.Empty && Broker != null ? new CameraStateResourceDataObject(null, Data, DateTime.UtcNow, null).CameraId : cameraId; }
            private set { cameraId = value; }
        }

        public Guid CameraServerId
        {
            get { return cameraServerId == Guid.Empty && Broker != null ? new CameraStateResourceDataObject(null, Data, DateTime.UtcNow, null).CameraServerId : cameraServerId; }
            private set { cameraServerId = value; }
        }

        public InstanceId InstanceId
        {
            get
            {
                // Built on each access from the two ids read out of the snapshot.
                return new InstanceId(CameraId, CameraServerId);
            }
        }

        #endregion
    }
}
