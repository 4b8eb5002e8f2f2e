/*
 * Holds the file name, type translator and batching settings. For each requested scan it builds a
 * FileReaderDeviceProvider from them plus that scan's filter, target collection and
 * synchronization context.
 */
using System;
using System.Threading;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using Ixdalin.Vms.DataModels.Collections;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.Simulation
{
   internal class FileReaderDeviceProviderFactory : IAdditionalDeviceProviderFactory
   {
      private readonly string filename;
      private readonly IDeviceTypeDataTranslator deviceTypeDataTranslator;
      private readonly int bulkSize;
      private readonly int bulkInterval;

      public FileReaderDeviceProviderFactory (string filename, IDeviceTypeDataTranslator deviceTypeDataTranslator, int bulkSize, int bulkInterval)
      {
         this.filename = filename;
         this.deviceTypeDataTranslator = deviceTypeDataTranslator;
         this.bulkSize = bulkSize;
         this.bulkInterval = bulkInterval;
      }

      /// <summary>
      /// Each call reads the file again and starts a new injection thread inside the provider
      /// constructor; the caller disposes the returned object to stop injection.
      /// </summary>
      public IDisposable CreateAdditionalDeviceProvider(CategorizedDeviceFilter deviceFilter,  IObservableCollection<IScannedDevice> target, SynchronizationContext syncContext)
      {
         return new FileReaderDeviceProvider (filename, deviceFilter, target, syncContext, deviceTypeDataTranslator, bulkSize, bulkInterval);
      }
   }
}
