/*
 * Holds one clip mark (a named UTC time range, the cameras it covers, opaque cameo view bytes and
 * decoupled cameras) and reads and writes it as XML by hand. WriteXml emits fixed elements in
 * order. It then packs the cameo bytes, formatted by SoapFormatter, and a ClipMarkExtension,
 * formatted by XmlSerializer, into one ViewData text joined by ExtensionSeparator. ReadXml walks
 * the same element order, converts non-UTC times to UTC through MigrateIfRequired, and splits
 * ViewData back into its two parts. A missing or unreadable part leaves empty or default data
 * instead of failing the whole read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Soap;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using log4net;

namespace ObjectRepository.Packages.Trees
{
    [Serializable]
    public class ClipMark : INamedObject, IXmlSerializable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ClipMark));

        // This separator is a GUID for technical reasons. It is used to separate the cameo data from the
        // extension data in the ClipMark data blob, without requiring a change to the database schema.
        private static readonly string ExtensionSeparator = "6D9767D2-195A-4677-BE8D-0FB77091B117";

        /// <summary>
        /// These element names are shared by ReadXml and WriteXml. The two must agree on names and
        /// order, because ReadXml reads elements strictly in sequence.
        /// </summary>
        private const string ClipMarkTag = "ClipMark";
        private const string DisplayNameTag = "DisplayName";
        private const string StartTimeTag = "StartTime";
        private const string EndTimeTag = "EndTime";
        private const string CameraObjectIdTag = "CameraObjectId";
        private const string CameraServerIdTag = "CameraServerId";
        private const string ViewDataTag = "ViewData";

        // In VMS 4.5 we introduced a breaking change in the serialization of ClipMarks.
        // Time is now always serialized as UTC. In VMS 4.4 or earlier, time was serialized in local time only.
        // If the time is in local time, we convert it to UTC.
        // If the time is in UTC, we leave it as is.

        // SOAP is actually a variant of XML, but it still uses its own array element name
        // so it has to be accounted for
        private const string SoapArrayElementName = "SOAP-ENC:Array";

        /// <summary>
        /// Starts with an open-ended range from DateTime.MinValue to DateTime.MaxValue and with
        /// empty lists. ReadXml needs these lists to exist, because it appends to them rather than
        /// replacing them.
        /// </summary>
        public ClipMark()
        {
            this.DisplayName = string.Empty;
            this.StartTimeUtc = DateTime.MinValue;
            this.EndTimeUtc = DateTime.MaxValue;
            this.Cameras = new List<InstanceId>();
            this.CameoViewData = null;
            this.DecoupledCameras = new List<ClipMarkDecoupledCamera>();
        }

        /// <summary>
        /// Both sequences are copied into new lists, so later changes to the caller's collections
        /// do not reach this object. A null sequence makes the List constructor throw
        /// ArgumentNullException. cameoView is stored as given, without a copy.
        /// </summary>
        public ClipMark(string displayName, DateTime startTimeUtc, DateTime endTimeUtc,
            IEnumerable<InstanceId> cameras, Byte[] cameoView, IEnumerable<ClipMarkDecoupledCamera> decoupled)
        {
            this.DisplayName = displayName;
            this.StartTimeUtc = startTimeUtc;
            this.EndTimeUtc = endTimeUtc;
            this.Cameras = new List<InstanceId>(cameras);
            this.CameoViewData = cameoView;
            this.DecoupledCameras = new List<ClipMarkDecoupledCamera>(decoupled);
        }

        public DateTime StartTimeUtc { get; set; }

        public DateTime EndTimeUtc { get; set; }

        public List<InstanceId> Cameras { get; private set; }

        public Byte[] CameoViewData { get; private set; }

        public List<ClipMarkDecoupledCamera> DecoupledCameras { get; private set; }

        public string DisplayName { get; set; }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Elements must appear in exactly the order WriteXml writes them. ReadElementString
            // and ReadElementContentAsDateTime throw XmlException if the next element has another
            // name.
            reader.ReadStartElement(ClipMarkTag);

            this.DisplayName = reader.ReadElementString(DisplayNameTag);
            var timeInGivenTimezone = reader.ReadElementContentAsDateTime(StartTimeTag, String.Empty);
            // Each time passes through MigrateIfRequired, so callers always see UTC, whatever Kind
            // the parsed text produced.
            this.StartTimeUtc = MigrateIfRequired(timeInGivenTimezone, DisplayName);
            timeInGivenTimezone = reader.ReadElementContentAsDateTime(EndTimeTag, String.Empty);
            this.EndTimeUtc = MigrateIfRequired(timeInGivenTimezone, DisplayName);

            var cameraList = new List<InstanceId>();
            // Cameras are stored as consecutive CameraObjectId/CameraServerId pairs, object id
            // first. The loop stops at the first element that is not a CameraObjectId; with no
            // cameras, that is ViewData straight away.
            while (reader.IsStartElement(CameraObjectIdTag))
            {
                var objectId = new Guid(reader.ReadElementString(CameraObjectIdTag));
                var serverId = new Guid(reader.ReadElementString(CameraServerIdTag));
                cameraList.Add(new InstanceId(objectId, serverId));
            }

            // The cameras are appended, not assigned, so reading into an object that already has
            // cameras keeps the old entries too.
            this.Cameras.AddRange(cameraList);

            var viewData = reader.ReadElementString(ViewDataTag);
            // Splitting on the separator gives the cameo SOAP text first and the extension XML
            // second. Text without the separator yields a single part, so only the cameo data is
            // restored and DecoupledCameras stays as it was.
            var parts = viewData.Split(new[] { ExtensionSeparator }, StringSplitOptions.RemoveEmptyEntries);

            if (parts.Length != 0)
            {
                this.CameoViewData = ConvertCameoDataFromSoap(parts[0]);
            }

            if (parts.Length > 1)
            {
                // A null result from a failed parse is tolerated here; the clip mark then simply
                // gains no decoupled cameras.
                var extension = ConvertClipMarkExtensionFromXml(parts[1]);
                if (extension?.DecoupledCameras != null)
                {
                    this.DecoupledCameras.AddRange(extension.DecoupledCameras);
                }
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// A time whose Kind is Utc passes through untouched. Local and Unspecified times both go
        /// through ToUniversalTime, which treats them as this machine's local time. For example, on
        /// a machine at UTC+1, 10:00 becomes 09:00 UTC. The result therefore depends on the reading
        /// machine's time zone.
        /// </summary>
        private static DateTime MigrateIfRequired(DateTime time, string displayNameForLogging)
        {
            if (time.Kind == DateTimeKind.Utc)
            {
                return time;
            }

            var converted = time.ToUniversalTime();
            Logger.InfoFormat(
                "Clipmark {0} was saved in a GARTEVO version < 4.5. Time {1} is assumed to be local time and will be converted to UTC: {2}",
                displayNameForLogging, time, converted);

            return converted;
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(ClipMarkTag);

            writer.WriteStartElement(DisplayNameTag);
            writer.WriteValue(this.DisplayName);
            writer.WriteEndElement();

            writer.WriteStartElement(StartTimeTag);
            writer.WriteValue(this.StartTimeUtc);
            writer.WriteEndElement();

            writer.WriteStartElement(EndTimeTag);
            writer.WriteValue(this.EndTimeUtc);
            writer.WriteEndElement();

            foreach (var c in this.Cameras)
            {
                writer.WriteStartElement(CameraObjectIdTag);
                writer.WriteValue(c.ObjectId.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement(CameraServerIdTag);
                writer.WriteValue(c.ServerId.ToString());
                writer.WriteEndElement();
            }

            // A null CameoViewData is written as an empty array, so the SOAP part is never empty,
            // and on reading the first split part is always the cameo data.
            var cameraData = ConvertCameoDataToSoap(this.CameoViewData ?? Array.Empty<byte>());
            // The extension is written even when DecoupledCameras is empty, so every ViewData
            // written here contains the separator.
            var extensionData = ConvertClipMarkExtensionToXml(
                new ClipMarkExtension
                {
                    DecoupledCameras = this.DecoupledCameras.ToArray(),
                });

            writer.WriteStartElement(ViewDataTag);
            writer.WriteValue(cameraData + ExtensionSeparator + extensionData);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reverses ConvertCameoDataToSoap: it steps into the two outer elements the SOAP formatter
        /// wraps around a byte array, then decodes the base64 text of the array element. Any
        /// non-critical failure is logged and yields an empty array, so a corrupt blob does not
        /// stop the rest of the clip mark from loading.
        /// </summary>
        private static Byte[] ConvertCameoDataFromSoap(string dataAsString)
        {
            try
            {
                using (XmlReader reader = new XmlTextReader(new StringReader(dataAsString)))
                {
                    reader.ReadStartElement();
                    reader.ReadStartElement();
                    var base64 = reader.ReadElementString(SoapArrayElementName);
                    return Convert.FromBase64String(base64);
                }
            }
            catch (Exception e)
                when (!ExceptionHandler.IsCritical(e))
            {
                Logger.Error("CameoViewData of the imported clipmark is corrupted.", e);
                return Array.Empty<byte>();
            }
        }

        /// <summary>
        /// Serializes the byte array with SoapFormatter and returns the stream's text. Position is
        /// reset to 0 because Serialize leaves it at the end, and the reader would otherwise read
        /// nothing.
        /// </summary>
        private static string ConvertCameoDataToSoap(Byte[] viewData)
        {
            using (var memoryStream = new MemoryStream())
            {
                var formatter = new SoapFormatter();
                formatter.AssemblyFormat = FormatterAssemblyStyle.Simple;
                formatter.Serialize(memoryStream, viewData);
                memoryStream.Position = 0;

                using (var reader = new StreamReader(memoryStream))
                {
                    var dataAsString = reader.ReadToEnd();
                    return dataAsString;
                }
            }
        }

        /// <summary>
        /// Parses the extension text with XmlSerializer. On a non-critical failure, or when the
        /// result is not a ClipMarkExtension, it returns null, and ReadXml checks for that.
        /// </summary>
        private static ClipMarkExtension ConvertClipMarkExtensionFromXml(string dataAsString)
        {
            try
            {
                using (var stringReader = new StringReader(dataAsString))
                {
                    using (var reader = System.Xml.XmlReader.Create(
                               stringReader,
                               new XmlReaderSettings { IgnoreWhitespace = true }))
                    {
                        var serializer = new XmlSerializer(typeof(ClipMarkExtension));
                        return serializer.Deserialize(reader) as ClipMarkExtension;
                    }
                }
            }
            catch (Exception e)
                when (!ExceptionHandler.IsCritical(e))
            {
                Logger.Error("Failed to deserialize ClipMark Extension", e);
                return null;
            }
        }

        /// <summary>
        /// Produces the XmlSerializer text that ConvertClipMarkExtensionFromXml reads back; both
        /// sides must use the ClipMarkExtension type.
        /// </summary>
        private static string ConvertClipMarkExtensionToXml(ClipMarkExtension viewData)
        {
            using (var stringWriter = new StringWriter())
            {
                var xmlSerializer = new XmlSerializer(typeof(ClipMarkExtension));
                xmlSerializer.Serialize(stringWriter, viewData);

                return stringWriter.ToString();
            }
        }

        #endregion
    }
}
