/*
 * Augments devices of type dteSM from the XML details the network scan already returned, without
 * contacting them. BeginAugment claims every such device and calls the callback synchronously. It
 * passes true and the parsed properties, or false when the details are missing or cannot be
 * parsed. TryParseAdditionalData reads the child elements of /root/device and derives the VRM
 * type, an internal software version and the product subtype.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model.DeviceData;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.Augmentation
{
   internal class VrmDataAugmentor : IDeviceDataAugmentor
   {
      /// <summary>
      /// Element names looked up under /root/device; a managedRecordingInstance value equal to "2"
      /// marks a slave and any other value a master.
      /// </summary>
      private const string ManagedRecordingInstance = "managedRecordingInstance";
      private const string ManagedRecordingInstanceSecondary = "2";
      private const string SerialNumber = "serialNumber";
      private const string SubmodelType = "submodelType";

      private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(VrmDataAugmentor));

      /// <summary>
      /// Returns false only for other device types. For dteSM it returns true even when the device
      /// is rejected, so no later augmentor sees it.
      /// </summary>
      public bool BeginAugment(DeviceCategory deviceCategory, IDeviceData deviceData, DeviceDataAugmentedCallback callback)
      {
         if (deviceData.DeviceType != "dteSM")
         {
            return false;
         }

         if (string.IsNullOrEmpty (deviceData.NetworkScanResponseDetails))
         {
            Logger.Info ("VRM augmentation: sorted out " + deviceData.IpAddress + " because NetworkScanResponseDetails is null or empty.");
            callback (deviceData, false, null);
            return true;
         }

         IDictionary<DeviceProperty, object> additionalData;
         if (TryParseAdditionalData(deviceData.NetworkScanResponseDetails, out additionalData))
         {
            callback (deviceData, true, additionalData);
            return true;
         }

         Logger.Info ("VRM augmentation: sorted out " + deviceData.IpAddress + " because NetworkScanResponseDetails could not be parsed.");
         callback (deviceData, false, null);
         return true;
      }

      private static bool TryParseAdditionalData(string networkScanResponseDetails, out IDictionary<DeviceProperty, object> deviceProperties)
      {
         try
         {
            using (var stringReader = new StringReader(networkScanResponseDetails))
            using (var xmlReader = new XmlTextReader(stringReader) { Namespaces = false, DtdProcessing = DtdProcessing.Prohibit })
            {
               var document = XDocument.Load(xmlReader);
               var allElements = document.XPathSelectElements("/root/device/*").ToList();

               // Single throws when an element is missing or repeated, which also lands in the
               // catch and yields false.
               var type = allElements.Single(x => x.Name.LocalName.Equals(ManagedRecordingInstance)).Value.Equals(ManagedRecordingInstanceSecondary)
                             ? VrmType.Slave
                             : VrmType.Master;
               var serialNumber = allElements.Single(x => x.Name.LocalName.Equals(SerialNumber)).Value;
               // The last three characters of the serial number give the major and minor version.
               // For example a serial ending in 412 yields "412", then Version(4, 12). A serial
               // shorter than three characters, or with non-digits there, throws.
               var lastNumbersOfSerialNumber = serialNumber.Substring(serialNumber.Length - 3);
               var internalSoftwareVersion = new Version(int.Parse(lastNumbersOfSerialNumber.Substring(0, 1)), int.Parse(lastNumbersOfSerialNumber.Substring(1)));
               // submodelType must be an integer string; otherwise int.Parse throws and parsing
               // fails.
               var subModelType = int.Parse(allElements.Single(x => x.Name.LocalName.Equals(SubmodelType)).Value);

               deviceProperties = new Dictionary<DeviceProperty, object>()
               {
                  {DeviceProperty.InternalSoftWareVersion, internalSoftwareVersion},
                  {DeviceProperty.Vrm_Type, type},
                  {DeviceProperty.Registration_ProductSubType, subModelType}
               };
               return true;
            }
         }
         catch (Exception ex) when (!ExceptionHandler.IsCritical(ex))
         {
            // Only exceptions that ExceptionHandler.IsCritical does not flag reach here. They are
            // logged with the raw response, and the method reports false with a null dictionary.
            Logger.Info("Scanning VRM; augmentation failed while parsing " + networkScanResponseDetails + ".", ex);
         }
         deviceProperties = null;
         return false;
      }
   }
}
