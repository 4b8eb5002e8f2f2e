/*
 * Adds device capabilities to scanned devices by querying them asynchronously through an
 * ICapabilitiesReader. BeginAugment uses the reader's ReadingScope, the device category and the
 * ProgId to decide whether to handle a device. If it does, it starts a retrieval over the protocol
 * of the device URL. OnRetrievedCapabilites receives the result: a failed https attempt is
 * repeated once over rcpp, and any other outcome, success or failure, goes to the caller's
 * callback with the connection result and the capabilities.
 */
using System.Collections.Generic;
using System.Security.Permissions;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model.DeviceData;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model.Imp;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.Augmentation
{
   /// <summary>
   /// The DeviceCapabilityAugmentor queries the capabilites and adds them to the
   /// ScannedDevice.
   /// </summary>
   internal class DeviceCapabilityAugmentor : IDeviceDataAugmentor
   {
      private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof (DeviceCapabilityAugmentor));
      /// <summary>
      /// Protocol names used by the fallback in OnRetrievedCapabilites; a failed attempt over the
      /// first triggers one retry over the second.
      /// </summary>
      private static string secureProtocol = "https";
      private static string rcppProtocol = "rcpp";

      private readonly ICapabilitiesReader capabilitiesReader;
      private readonly ReadingScope readingScope;

      public DeviceCapabilityAugmentor(ICapabilitiesReader capabilitiesReader)
      {
         this.capabilitiesReader = capabilitiesReader;
         // The scope is read once here, and BeginAugment decides from this stored value.
         readingScope = this.capabilitiesReader.ReadingScope;
      }

      #region Implementation of IDeviceDataAugmentor

      /// <summary>
      /// Returns false without calling the callback when the device is not handled, so another
      /// augmentor can take it. Returns true once a retrieval has started; the callback then comes
      /// later through the reader's handler.
      /// </summary>
      public bool BeginAugment(DeviceCategory deviceCategory, IDeviceData deviceData, DeviceDataAugmentedCallback callback)
      {
         // With scope All, only EncoderAndDecoder and DomeCamera pass; for example a DomeCamera is
         // processed and any other category is skipped.
         bool isDomeCameraScan = readingScope == ReadingScope.All
                                 && deviceCategory != DeviceCategory.EncoderAndDecoder 
                                 && deviceCategory != DeviceCategory.DomeCamera;

         // With scope NoCameraDevice, only UnintendedDevice passes. Under other scopes neither
         // check skips anything.
         bool isNotCameraScan = readingScope == ReadingScope.NoCameraDevice
                                && deviceCategory != DeviceCategory.UnintendedDevice;

         if (isDomeCameraScan || isNotCameraScan)
         {
            return false;
         }

         if (deviceData.ProgId != "GCA.VIP.DeviceProxy")
         {
            return false;
         }

         var url = new Ixdalin.Utilities.Url(deviceData.Url);
         Logger.InfoFormat("Augment {0} ({1})", deviceData.Url, deviceData.DeviceType);
         // The protocol is captured in the lambda so the handler knows which attempt answered and
         // whether the rcpp fallback is still open.
         capabilitiesReader.RetrieveDeviceDataAsynchronously(new ConnectionArg(url.Protocol, url.NetworkAddress, string.Empty),
             (result, capabilities) => OnRetrievedCapabilites(url.Protocol, deviceData, callback, result, capabilities));
         return true;
      }

      private void OnRetrievedCapabilites(
         string protocol,
         IDeviceData deviceData,
         DeviceDataAugmentedCallback callback,
         RetrieveResult result,
         GenericCapabilities capabilities)
      {
         if (result == RetrieveResult.RetrieveSucceeded)
         {
            Logger.DebugFormat(
             "Retrieved device capabilites for {0}:" +
             "  Family={1}, Dome={2}, VideoInputs={3} with protocol {4}",
             deviceData.IpAddress,
             capabilities.DeviceFamily,
             capabilities.IsDome,
             capabilities.NumberOfVideoInputs,
             protocol);
         }
         else
         {
            // retry with old protocol if failed
            if (protocol == secureProtocol)
            {
               Logger.DebugFormat(
                "Retrieving device capabilites for {0} failed: {1} with protocol {2}. Try protocol {3}.",
                deviceData.IpAddress, result, secureProtocol, rcppProtocol);
               // The retry addresses the device by its IpAddress, not by the URL's network
               // address. Because it passes rcppProtocol, a second failure falls through to the
               // callback instead of retrying again.
               capabilitiesReader.RetrieveDeviceDataAsynchronously(new ConnectionArg(rcppProtocol, deviceData.IpAddress, string.Empty),
                  (resultRcpp, capabilitiesRcpp) => OnRetrievedCapabilites(rcppProtocol,deviceData, callback, resultRcpp,  capabilitiesRcpp));
               return;
            }
            else
            {
               Logger.DebugFormat(
                "Retrieving device capabilites for {0} failed: {1}",
                deviceData.IpAddress, result);
            }
         }
         // Reached on success or on a final failure, and the callback gets true in both cases.
         // Consumers tell them apart by ConnectionResult; DeviceCapabilities holds whatever the
         // reader returned with that result.
         var additionalData = new Dictionary<DeviceProperty, object>
                                 {
                                    {DeviceProperty.ConnectionResult, result},
                                    {DeviceProperty.DeviceCapabilities, capabilities}
                                 };
         callback (deviceData, true, additionalData);
      }

      #endregion
   }
}
