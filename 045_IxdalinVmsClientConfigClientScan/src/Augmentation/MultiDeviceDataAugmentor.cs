/*
 * Combines several augmentors into one that offers each device to them in the given order and
 * stops at the first that accepts it.
 */
using System.Collections.Generic;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.Augmentation
{
   internal class MultiDeviceDataAugmentor : IDeviceDataAugmentor
   {
      private readonly IList<IDeviceDataAugmentor> augmentors;

      public MultiDeviceDataAugmentor (IEnumerable<IDeviceDataAugmentor> augmentors)
      {
         // Copying the sequence fixes the set and order once; an empty list makes BeginAugment
         // always return false.
         this.augmentors = new List<IDeviceDataAugmentor> (augmentors);
      }

      #region Implementation of IDeviceDataAugmentor

      public bool BeginAugment(DeviceCategory deviceCategory, Ixdalin.Cctv.VideoApi.Device.IDeviceData deviceData, DeviceDataAugmentedCallback callback)
      {
         foreach (IDeviceDataAugmentor augmentor in augmentors)
         {
            // Only the first augmentor that returns true handles the device; later ones are never
            // asked.
            if (augmentor.BeginAugment (deviceCategory, deviceData, callback))
            {
               return true;
            }
         }

         return false;
      }

      #endregion
   }
}
