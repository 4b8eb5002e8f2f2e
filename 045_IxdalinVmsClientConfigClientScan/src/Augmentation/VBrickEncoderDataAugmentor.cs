/*
 * Handles devices of the GrbRtsp type without any network access, recording the device's own
 * display name and URL as its single decoder channel and reporting it at once. VBrickChannelData
 * is the name and URL pair stored in that one-element list; its setters are private, so it is
 * fixed after construction.
 */
using System.Collections.Generic;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model.DeviceData;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model.Imp;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.Augmentation
{
    internal class VBrickEncoderDataAugmentor : IDeviceDataAugmentor
   {
      #region Implementation of IDeviceDataAugmentor

      public bool BeginAugment(DeviceCategory deviceCategory, IDeviceData deviceData, DeviceDataAugmentedCallback callback)
      {
         const string vBrickDeviceType = "GrbRtsp";

         // Any other device type is left to other augmentors by returning false.
         if (deviceData.DeviceType != vBrickDeviceType)
         {
            return false;
         }

         string ipAddress = deviceData.IpAddress;
         var additionalData = new Dictionary<DeviceProperty, object>
                                 {
                                    {DeviceProperty.VBrickDecoderChannels, new List<VBrickChannelData> {new VBrickChannelData (deviceData.DisplayName, deviceData.Url)}}
                                 };

         // The callback receives a new DeviceData built from the original and its IpAddress, not
         // the scanned instance itself.
         var deviceDataWithExtendedAddress = new Cctv.VideoApi.Device.DeviceData(deviceData, ipAddress);
         
         // The callback runs synchronously, before BeginAugment returns true.
         callback (deviceDataWithExtendedAddress, true, additionalData);
         return true;
      }

      #endregion
   }

   internal class VBrickChannelData
   {
      public string Name { get; private set; }
      public string Url { get; private set; }

      public VBrickChannelData (string name, string url)
      {
         Url = url;
         Name = name;
      }
   }
}
