/*
 * Simulates a device scan by reading device records from a text file and feeding them into an
 * observable collection in timed batches. The constructor parses the whole file synchronously, one
 * record per line through ParseLine, keeps those the category filter accepts and then starts a
 * background thread running Run. Run posts the devices in chunks of bulkSize through the
 * SynchronizationContext, so the collection changes on that context's thread. It waits
 * bulkInterval milliseconds after each full chunk. Dispose signals the abort event, which ends the
 * loop during a wait and drops the devices not yet posted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Net;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model.DeviceData;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model.Imp;
using Ixdalin.Vms.DataModels.Collections;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.Simulation
{
   internal class FileReaderDeviceProvider : IDisposable
   {
      private const char SplitCharacter = ',';
      private const char CommentCharacter = '#';
      private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(FileReaderDeviceProvider));

      /// <summary>
      /// Receives the devices; it is only touched inside callbacks posted to syncContext.
      /// </summary>
      private readonly IObservableCollection<IScannedDevice> target;
      private readonly SynchronizationContext syncContext;
      /// <summary>
      /// Signaled by Dispose to stop Run between chunks.
      /// </summary>
      private readonly ManualResetEvent abort = new ManualResetEvent (false);
      /// <summary>
      /// Filled only by the constructor before the thread starts, and afterwards only read by Run.
      /// </summary>
      private readonly List<IScannedDevice> devices = new List<IScannedDevice>();
      private readonly IDeviceTypeDataTranslator deviceTypeDataTranslator;
      /// <summary>
      /// Taken from the filter and given to every parsed device's type info, whatever type the file
      /// names.
      /// </summary>
      private readonly DeviceCategory deviceCategory;
      private readonly int bulkSize;
      private readonly int bulkInterval;

      public FileReaderDeviceProvider (string filename, CategorizedDeviceFilter deviceFilter, IObservableCollection<IScannedDevice> target, SynchronizationContext syncContext, IDeviceTypeDataTranslator deviceTypeDataTranslator, int bulkSize, int bulkInterval)
      {
         this.target = target;
         this.syncContext = syncContext;
         this.deviceTypeDataTranslator = deviceTypeDataTranslator;
         this.deviceCategory = deviceFilter.Category;
         this.bulkSize = bulkSize;
         this.bulkInterval = bulkInterval;

         // An IOException, including a missing file, is logged and leaves the provider without a
         // thread, so devices parsed before the error are never posted.
         try
         {
            int lineNumber = 0;
            using (TextReader reader = new StreamReader(File.OpenRead(filename)))
            {
               while (reader.Peek() >= 0)
               {
                  lineNumber++;
                  string line = (reader.ReadLine() ?? "").Trim();
                  ScannedDevice device = ParseLine(line, lineNumber, filename);
                  if (device != null)
                  {
                     Logger.DebugFormat ("injecting device: IP={0}, Type={1}, Name={2}", device.NetworkAddress, device.DeviceType.Name, device.DisplayName);
                     // The filter judges the parsed ScannedData; rejected devices are logged and
                     // dropped.
                     if (deviceFilter.Accepted (device.ScannedData))
                     {
                        devices.Add (device);
                     }
                     else
                     {
                        Logger.DebugFormat ("sorted out {0} by device filter", device.NetworkAddress);                        
                     }                     
                  }
               }
            }

            // The thread starts only after the whole file is parsed, so Run reads the devices list
            // without locking.
            new Thread (Run) { Name = typeof (FileReaderDeviceProvider).Name }.Start();
         }
         catch (IOException ex)
         {
            Logger.Error(ex.Message);
         }
      }

      /// <summary>
      /// Expects ip, network address and device type, then optional key=value pairs, all separated
      /// by commas. For example, a line with those three columns plus "Audio=false" gives a device
      /// with audio off. Returns null for comments, blank lines and any failing line, logging the
      /// reason, so one bad line never stops the rest of the file.
      /// </summary>
      private ScannedDevice ParseLine(string line, int lineNumber, string filename)
      {
         if (line.StartsWith(CommentCharacter.ToString(), StringComparison.Ordinal)
             || line.Length == 0)
         {
            // it is a comment line or just empty
            return null;
         }

         // Values cannot contain commas, since every comma starts a new column; each column is
         // trimmed.
         string[] columns = line.Split (SplitCharacter).Select (s => s.Trim()).ToArray();

         // This is checked before the column count, so a line such as ",," is reported as an empty
         // record rather than too few arguments.
         if (columns[0].Length == 0)
         {
            Logger.Warn(string.Format("{0}, line {1}: Skipping empty record", filename, lineNumber));
            return null;
         }

         if (columns.Length < 3)
         {
            Logger.Error(string.Format("Error reading {0}, line {1} (too few arguments)", filename, lineNumber));
            return null;
         }

         try
         {
            string ip = columns[0];
            string networkAddress = columns[1];
            // Parsed only to validate the address; a malformed value throws, and the catch below
            // skips the line.
            IpAddressWithPort.Parse (networkAddress);
            string deviceType = columns[2];
            // The device type string is mapped to type data, which supplies the defaults for
            // stream processing and ProgId.
            DeviceTypeData typeData = deviceTypeDataTranslator.GetDataByType (deviceType);

            bool audioSupported = true;
            // Defaults to Stream for dteSM and to WebPage for every other type; a ProcessingType
            // pair overrides it.
            StreamProcessingType streamProcessingType = typeData.DeviceType == "dteSM"
                                                           ? StreamProcessingType.Stream
                                                           : StreamProcessingType.WebPage;
            string progId = typeData.ProgId;
            string url = string.Empty;
            var additionalData = new ExtraData();
            for (int i = 3; i < columns.Length; i++)
            {
               if (!string.IsNullOrEmpty (columns[i]))
               {
                  // A value containing '=' splits into more than two fields and is rejected.
                  var fields = columns[i].Split ('=').Select (s => s.Trim()).ToArray();
                  if (fields.Length != 2)
                  {
                     throw new FormatException ("argument '" + columns[i] + "' must have format key=value");
                  }

                  string key = fields[0];
                  string value = fields[1];

                  if (key == "Audio")
                  {
                     audioSupported = bool.Parse (value);
                  }
                  else if (key == "Url")
                  {
                     url = value;
                  }
                  else if (key == "ProcessingType")
                  {
                     // Enum values are matched case-insensitively, as is the Vrm_Type value below;
                     // the keys themselves are case-sensitive.
                     streamProcessingType = (StreamProcessingType)Enum.Parse (typeof (StreamProcessingType), value, true);
                  }
                  else if (key == "ProgId")
                  {
                     progId = value;
                  }
                  else if (key == DeviceProperty.Vrm_Port.ToString())
                  {
                     additionalData.Set (DeviceProperty.Vrm_Port, Int32.Parse(value));
                  }
                  else if (key == DeviceProperty.Vrm_SecureConnectionPort.ToString())
                  {
                     additionalData.Set(DeviceProperty.Vrm_SecureConnectionPort, Int32.Parse(value));
                  }
                  else if (key == DeviceProperty.Vrm_Type.ToString())
                  {
                     additionalData.Set(DeviceProperty.Vrm_Type, (Cctv.DeviceApi.Config.VrmType)Enum.Parse (typeof(Cctv.DeviceApi.Config.VrmType), value, true));
                  }
                  else
                  {
                     // An unknown key rejects the whole line, not just the pair.
                     throw new ArgumentException("unsupported property: "  + key);
                  }

                  // Runs after every non-empty pair and writes the url known so far, so the stored
                  // Url is the last Url value given. A line without pairs gets no Url entry.
                  additionalData.Set(DeviceProperty.Url, url);
               }
            }

            IDeviceData deviceData = new DeviceData (networkAddress, typeData.Id, typeData.DeviceType, progId, streamProcessingType, "", ip, ip, audioSupported, url, new[] { url });
            return new ScannedDevice (new DeviceTypeInfo (deviceCategory, deviceData.DeviceTypeId, deviceData.SupportsAudio, deviceData.DeviceType), ip, networkAddress, deviceData, additionalData);
         }
         catch (Exception ex)
         {
            Logger.Error(string.Format("Error reading {0}, line {1}: {2}", filename, lineNumber, ex.Message));
         }

         return null;
      }

      /// <summary>
      /// Posts the devices in chunks. With bulkSize 3 and 7 devices it posts 3, waits, posts 3,
      /// waits, then posts the last 1. A bulkSize of 0 or less never matches the count, so
      /// everything goes out in one final post without waiting.
      /// </summary>
      private void Run ()
      {
         List<IScannedDevice> chunkOfDevices = new List<IScannedDevice>();
         
         // inject in bulks
         foreach (IScannedDevice device in devices)
         {
            chunkOfDevices.Add (device);

            if (chunkOfDevices.Count == bulkSize)
            {
               // An array copy is posted because the chunk list is cleared right after and reused
               // while the post may still be pending.
               AddToTarget (chunkOfDevices.ToArray());
               chunkOfDevices.Clear();

               try
               {
                  // The wait also follows the last full chunk. When the device count is a multiple
                  // of bulkSize, the final post below carries an empty array.
                  if (abort.WaitOne (bulkInterval))
                  {
                     return;
                  }
               }
               catch (ObjectDisposedException)
               {
                  // Disposed before the wait began: treat as aborted.
                  return;
               }
            }
         }
         AddToTarget (chunkOfDevices.ToArray());
      }

      private void AddToTarget (IScannedDevice[] devicesToAdd)
      {
         // Post is asynchronous, so Run continues without waiting for the collection to update.
         syncContext.Post (_ => target.AddRange (devicesToAdd), null);
      }

      public void Dispose()
      {
         // Setting before disposing wakes a wait already in progress. The thread is not joined, so
         // posts queued earlier may still reach the target.
         abort.Set();
         abort.Dispose();
      }
   }
}
