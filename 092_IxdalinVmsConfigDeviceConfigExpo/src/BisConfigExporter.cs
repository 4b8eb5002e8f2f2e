/*
 * Writes the cameras, relays, inputs, virtual inputs, decoders, encoders, intrusion panel elements
 * and sequences of the listed data object types into an XML file the user picks. Export shows a
 * save dialog. RetrieveDeviceInfos then gathers a DeviceInfo record for each matching broker
 * object, and ExportToXml writes one prefixed element per record, holding a cleaned name and the
 * id. After writing, the file is read back in full as a check. Any exception while writing or
 * while reading back is logged and turns the result false. Callers reach the class through the
 * lazily created Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixdalin.Utilities;
using Ixdalin.Vms.Config.OffsiteConfig;
using log4net;
using ObjectRepository.Packages.Adam;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Dibos;
using ObjectRepository.Packages.Dvr;
using ObjectRepository.Packages.Onvif;
using ObjectRepository.Packages.VirtualInputs;
using ObjectRepository.Packages.Vcs;

namespace Ixdalin.Vms.Config.DeviceConfigExporter
{
    internal class BisConfigExporter
    {
        #region constructors

        private BisConfigExporter()
        {
        }

        #endregion

        #region properties

        /// <summary>
        /// Created on the first access of Instance and reused after that.
        /// </summary>
        private static BisConfigExporter instance;

        public static BisConfigExporter Instance
        {
            get { return instance ?? (instance = new BisConfigExporter()); }
        }

        #endregion

        #region constants

        private const char IllegalCharacterReplacement = ' ';
        /// <summary>
        /// Each character in this set is replaced with the space in device names before they are
        /// written. The array is passed down as an argument because the helpers that use it are
        /// static.
        /// </summary>
        private readonly char[] illegalOpcCharacters = new[] { '"', '`', '´', '\'', '#', '!', '§', '$', '%', '&' };

        /// <summary>
        /// Prefix for every device element name. It must match the "xmlns:gartevo" declaration written
        /// on the root element.
        /// </summary>
        private const string GartevoNamespace = "gartevo:";
        private const string FileExtensionXml = "xml";
        private const string FilterMaskXml = "*.xml";
        private const string SaveDialogFilename = "GARTEVOConfig";

        #endregion

        #region methods
        
        /// <summary>
        /// A cancelled dialog returns true, so the caller shows no error for it. The result is
        /// false only when a file was chosen and then writing or the read-back check failed. The
        /// dialog opens in the process's current working directory.
        /// </summary>
        public bool Export(ObjectRepository.ObjectBroker broker)
        {
            var saveFileDialog = new System.Windows.Forms.SaveFileDialog
                                 {
                                     Title = Resources.ExportBISConfigurationFile,
                                     Filter = GetFileDialogFilter(),
                                     FileName = SaveDialogFilename,
                                     InitialDirectory = System.IO.Directory.GetCurrentDirectory()
                                 };

            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Device data is gathered only after the user has confirmed a file.
                var deviceInfoList = RetrieveDeviceInfos(broker);
                return ExportToXml(saveFileDialog.FileName, deviceInfoList, illegalOpcCharacters);
            }
            return true;
        }

        #endregion

        #region private methods

        private static string GetFileDialogFilter()
        {
            var filterBuilder = new FileDialogFilterBuilder();
            filterBuilder.AddFilterItem(FilterMaskXml, Resources.FilterDescriptionXmlDocuments);
            filterBuilder.AddFilterItem("*.*", Resources.FilterDescriptionAllDocuments);

            return filterBuilder.BuildFileDialogFilter();
        }

        /// <summary>
        /// The order of these calls is the element order in the output: all camera types, then
        /// relays, inputs, virtual inputs, decoders, encoders, intrusion panel areas, doors and
        /// points, and sequences. Each call returns a deferred sequence that AddRange enumerates at
        /// once, so the broker is read here and not while the file is written.
        /// </summary>
        private static IEnumerable<DeviceInfo> RetrieveDeviceInfos(ObjectRepository.ObjectBroker broker)
        {
            var deviceInfoList = new List<DeviceInfo>();

            deviceInfoList.AddRange(RetrieveDeviceInformation<VcsCameraDataObject>(broker, DeviceInfo.DeviceType.Camera));
            deviceInfoList.AddRange(RetrieveDeviceInformation<DiBosCameraDataObject>(broker, DeviceInfo.DeviceType.Camera));
            deviceInfoList.AddRange(RetrieveDeviceInformation<AllegiantCameraDataObject>(broker, DeviceInfo.DeviceType.Camera));
            deviceInfoList.AddRange(RetrieveDeviceInformation<OnvifCameraDataObject>(broker, DeviceInfo.DeviceType.Camera));
            deviceInfoList.AddRange(RetrieveDeviceInformation<AnyCameraDataObject>(broker, DeviceInfo.DeviceType.Camera));
            deviceInfoList.AddRange(RetrieveDeviceInformation<DvrCameraDataObject>(broker, DeviceInfo.DeviceType.Camera));

            deviceInfoList.AddRange(RetrieveDeviceInformation<VcsRelayDataObject>(broker, DeviceInfo.DeviceType.Relay));
            deviceInfoList.AddRange(RetrieveDeviceInformation<DiBosRelayDataObject>(broker, DeviceInfo.DeviceType.Relay));
            deviceInfoList.AddRange(RetrieveDeviceInformation<AdamRelayDataObject>(broker, DeviceInfo.DeviceType.Relay));
            deviceInfoList.AddRange(RetrieveDeviceInformation<OnvifRelayDataObject>(broker, DeviceInfo.DeviceType.Relay));
            // Intrusion panel outputs are exported as Relay elements, not under an intrusion panel
            // type.
            deviceInfoList.AddRange(RetrieveDeviceInformation<ObjectRepository.Packages.OtherDevices.IntrusionPanel.IntrusionPanelOutputDataObject>(broker, DeviceInfo.DeviceType.Relay));
            deviceInfoList.AddRange(RetrieveDeviceInformation<DvrRelayDataObject>(broker, DeviceInfo.DeviceType.Relay));

            deviceInfoList.AddRange(RetrieveDeviceInformation<VcsInputDataObject>(broker, DeviceInfo.DeviceType.Input));
            deviceInfoList.AddRange(RetrieveDeviceInformation<DiBosInputDataObject>(broker, DeviceInfo.DeviceType.Input));
            deviceInfoList.AddRange(RetrieveDeviceInformation<AdamInputDataObject>(broker, DeviceInfo.DeviceType.Input));
            deviceInfoList.AddRange(RetrieveDeviceInformation<AllegiantInputDataObject>(broker, DeviceInfo.DeviceType.Input));
            deviceInfoList.AddRange(RetrieveDeviceInformation<OnvifEncoderInputDataObject>(broker, DeviceInfo.DeviceType.Input));
            deviceInfoList.AddRange(RetrieveDeviceInformation<DvrInputDataObject>(broker, DeviceInfo.DeviceType.Input));

            deviceInfoList.AddRange(RetrieveDeviceInformation<VirtualInputDataObject>(broker, DeviceInfo.DeviceType.VirtualInput));

            deviceInfoList.AddRange(RetrieveDeviceInformation<VcsDecoderDeviceDataObject>(broker, DeviceInfo.DeviceType.Decoder));

            deviceInfoList.AddRange(RetrieveDeviceInformation<VcsEncoderDeviceDataObject>(broker, DeviceInfo.DeviceType.Encoder));
            deviceInfoList.AddRange(RetrieveDeviceInformation<OnvifEncoderDataObject>(broker, DeviceInfo.DeviceType.Encoder));
            // Streaming gateways are exported as Encoder elements.
            deviceInfoList.AddRange(RetrieveDeviceInformation<VcsStreamingGatewayDataObject>(broker, DeviceInfo.DeviceType.Encoder));

            // Only any-encoders whose type is Default are exported; any-encoders of every other
            // type are skipped.
            deviceInfoList.AddRange(RetrieveDeviceInformation<AnyEncoderDataObject>(
                broker,
                DeviceInfo.DeviceType.Encoder,
                anyEncoderDataObject => anyEncoderDataObject.AnyEncoderType == Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum.Default));

            deviceInfoList.AddRange(RetrieveDeviceInformation<ObjectRepository.Packages.OtherDevices.IntrusionPanel.IntrusionPanelAreaDataObject>(broker, DeviceInfo.DeviceType.IntrusionPanelArea));
            deviceInfoList.AddRange(RetrieveDeviceInformation<ObjectRepository.Packages.OtherDevices.IntrusionPanel.IntrusionPanelDoorDataObject>(broker, DeviceInfo.DeviceType.IntrusionPanelDoor));
            deviceInfoList.AddRange(RetrieveDeviceInformation<ObjectRepository.Packages.OtherDevices.IntrusionPanel.IntrusionPanelPointDataObject>(broker, DeviceInfo.DeviceType.IntrusionPanelPoint));

            deviceInfoList.AddRange(RetrieveDeviceInformation<ObjectRepository.Packages.Sequence.SequenceDataObject>(broker, DeviceInfo.DeviceType.Sequence));
            
            return deviceInfoList;
        }

        /// <summary>
        /// The read-back sits in the finally block, so it runs even after a write failure, and its
        /// own failure also sets the result to false. Passing null as the encoding makes the writer
        /// use UTF-8.
        /// </summary>
        private static bool ExportToXml(
            string exportFilePath,
            IEnumerable<DeviceInfo> deviceInfoList, 
            char[] illegalOpcCharacters)
        {
            const string xmlNamespace = "file:///S3K/GARTEVOOpcServer";

            var bExportSuccess = true;
            try
            {
                var xmlWriter = new XmlTextWriter(exportFilePath, null)
                                {
                                    Formatting = Formatting.Indented
                                };

                // Passing false writes the XML declaration with standalone="no".
                xmlWriter.WriteStartDocument(false);
                xmlWriter.WriteStartElement("GARTEVOServer");
                // Declares the "gartevo" prefix that every child element name uses.
                xmlWriter.WriteAttributeString("xmlns:gartevo", xmlNamespace);

                foreach (var deviceInfo in deviceInfoList)
                {
                    // The element name is the enum member name. For example, DeviceType.Camera
                    // becomes "gartevo:Camera".
                    xmlWriter.WriteStartElement(
                        GartevoNamespace + Enum.GetName(typeof(DeviceInfo.DeviceType), deviceInfo.Type));
                    
                    // The name is first cleaned of the illegal characters and then written with
                    // non-printable and non-ASCII characters as character references.
                    WriteUnicodeAttribute(xmlWriter, "name", CheckAndGetValidOpcName(deviceInfo.Name, illegalOpcCharacters));

                    // The Guid is written in its default form: 32 hex digits grouped by hyphens.
                    xmlWriter.WriteAttributeString("id", deviceInfo.Id.ToString());
                    xmlWriter.WriteEndElement();
                }

                // Closes the GARTEVOServer root. Close also releases the file, so the read-back
                // below can open it.
                xmlWriter.WriteEndElement();
                xmlWriter.Flush();
                xmlWriter.Close();
            }
            catch (Exception e)
            {
                // The exception's full text is logged at info level together with the target path.
                Logger.InfoFormat(
                    "Exception while writing output file: '{0}': Exception: '{1}'",
                    exportFilePath,
                    e);
                bExportSuccess = false;
            }
            finally
            {
                XmlTextReader xmlReader = null;
                try
                {
                    xmlReader = new XmlTextReader(exportFilePath);
                    // With no resolver, the read-back does not fetch any external DTD or entity
                    // that the file refers to.
                    xmlReader.XmlResolver = null;
                    // Reading every node is the whole check: the reader throws at the first
                    // well-formedness error, and the catch below turns that into a false result.
                    while (xmlReader.Read())
                    {
                    }
                }
                catch (Exception e)
                {
                    Logger.InfoFormat(
                        "Exception while verifying output file: '{0}': Exception: {1}",
                        exportFilePath,
                        e);

                    bExportSuccess = false;
                }
                finally
                {
                    if (xmlReader != null)
                    {
                        xmlReader.Close();
                    }
                }
            }
            return bExportSuccess;
        }

        /// <summary>
        /// Writes the attribute one character at a time. Characters from space (0x20) through tilde
        /// (0x7E) are written as themselves, while all others, such as a tab, a line break or 'é',
        /// become numeric character references. The attribute text therefore stays printable ASCII.
        /// </summary>
        private static void WriteUnicodeAttribute(XmlTextWriter xmlWriter, string attribute, string value)
        {
            var valueChars = value.ToCharArray();
            var valueItr = 0;

            xmlWriter.WriteStartAttribute(attribute);
            foreach (var c in valueChars)
            {
                if (c < ' ' || c > '~')
                {
                    xmlWriter.WriteCharEntity(c);
                }
                else
                {
                    // valueItr holds the index of c, because WriteChars takes an array position
                    // rather than the character itself.
                    xmlWriter.WriteChars(valueChars, valueItr, 1);
                }
                valueItr++;
            }

            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Returns the name unchanged when it holds none of the illegal characters. Otherwise it
        /// logs once and replaces every occurrence of each character, so the length never changes.
        /// For example, "Gate #2 &amp; 3" becomes "Gate  2   3".
        /// </summary>
        private static string CheckAndGetValidOpcName(string deviceName, char[] illegalOpcCharacters)
        {
            var validOpcName = deviceName;

            if (deviceName.IndexOfAny(illegalOpcCharacters) >= 0)
            {
                Logger.InfoFormat(
                    "Invalid characters detected while exporting device information for OPC (device name: '{0}'). Replacing invalid characters with spaces.",
                    deviceName);

                foreach (var illegaloOpcCharacter in illegalOpcCharacters)
                {
                    validOpcName = validOpcName.Replace(illegaloOpcCharacter, IllegalCharacterReplacement);
                }
            }
            return validOpcName;
        }

        /// <summary>
        /// Convenience overload that keeps every object of type T.
        /// </summary>
        private static IEnumerable<DeviceInfo> RetrieveDeviceInformation<T>(
            ObjectRepository.ObjectBroker broker,
            DeviceInfo.DeviceType deviceInfoDeviceType)
            where T : CoreDataObject
        {
            return RetrieveDeviceInformation<T>(broker, deviceInfoDeviceType, t => true);
        }

        /// <summary>
        /// Takes the broker's collection for T, casts each entry to T and keeps those that pass the
        /// predicate. It yields one DeviceInfo per kept object, with the object's display name and
        /// id. Nothing runs until the caller enumerates the result.
        /// </summary>
        private static IEnumerable<DeviceInfo> RetrieveDeviceInformation<T>(
            ObjectRepository.ObjectBroker broker,
            DeviceInfo.DeviceType deviceInfoDeviceType,
            Func<T, bool> predicate)
            where T : CoreDataObject
        {
            foreach (var deviceDataObject in (broker[typeof(T)].Cast<T>()).Where(predicate))
            {
                yield return new DeviceInfo(deviceInfoDeviceType, deviceDataObject.DisplayName, deviceDataObject.Id);
            }
        }
        
        #endregion

        #region fields

        /// <summary>
        /// Shared by the static methods for the info-level messages about invalid names and about
        /// write or read-back failures.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(BisConfigExporter));

        #endregion
    }
}
