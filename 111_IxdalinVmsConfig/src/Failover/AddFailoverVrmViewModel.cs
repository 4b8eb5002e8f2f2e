/*
 * Holds the state behind the add-failover-VRM dialog. It starts a VRM device scan in its
 * constructor and receives results as the scan's IScanResultConsumer. Each scanned device becomes
 * a ScannedVrmEntry only if it has the requested VRM type, a URL with the desired scheme, and an
 * address that is not already configured. Every time NetworkAddress is set, WarningMessage is
 * recomputed through the validator: null means the address is usable, empty means no address yet,
 * and otherwise it holds a resource message. Dispose raises StopScanning and then disposes the
 * scan engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixdalin.Net;
using Ixdalin.Vms.Client.ConfigClient.Scan;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.DataModels;
using log4net;
using Ixdalin.Vms.DataModels.Collections.Imp;
using Ixdalin.Vms.DataModels.Collections;


namespace Ixdalin.Vms.Config.Failover
    {
  internal class AddFailoverVrmViewModel : ModelBase, IDisposable, IScanResultConsumer
    {
    private static readonly ILog Logger = LogManager.GetLogger(typeof(AddFailoverVrmViewModel));

    public static readonly string NetworkAddressPropertyName = "NetworkAddress";
    public static readonly string WarningMessagePropertyName = "WarningMessage";

    private string networkAddress;
    private string warningMessage;
    private readonly IDisposable scanEngine;
    private readonly VrmType vrmType;
    private readonly string desiredScheme;
    private readonly INetworkAddressValidator addressValidator;
    private readonly IObservableCollection<ScannedVrmEntry> scannedVrms = new ObservableRangeCollection<ScannedVrmEntry>();
    private bool disposed;

    public AddFailoverVrmViewModel(IScanEngineFactory scanEngineFactory, VrmType vrmType, string desiredScheme, INetworkAddressValidator addressValidator)
      {
      // The view model registers itself as the consumer of the results. The SynchronizationContext
      // of the calling thread is handed to the engine, so the view model should be created on the
      // thread that owns the dialog.
      this.scanEngine = scanEngineFactory.Create(DeviceCategory.Vrm, null, this, SynchronizationContext.Current);
      this.vrmType = vrmType;
      this.desiredScheme = desiredScheme;
      this.addressValidator = addressValidator;
      // NetworkAddress is still null here, so the first warning is always string.Empty.
      WarningMessage = GetWarningMessage();
      }

    public IObservableCollection<ScannedVrmEntry> ScannedVrms
      {
      get
        {
        return scannedVrms;
        }
      }

    public string NetworkAddress
      {
      get
        {
        return networkAddress;
        }

      set
        {
        SetProperty(ref networkAddress, value, nameof(NetworkAddress));
        // The warning is recomputed on every assignment, including from the grid selection, so
        // WarningMessage always describes the current address.
        WarningMessage = GetWarningMessage();
        }
      }

    public string WarningMessage
      {
      get
        {
        return warningMessage;
        }

      private set
        {
        SetProperty(ref warningMessage, value, nameof(WarningMessage));
        }
      }

    private string GetWarningMessage()
      {
      // Returns empty rather than null, so the dialog hides the message but keeps OK disabled
      // until an address has been checked.
      if (NetworkAddress == null || addressValidator == null)
        {
        return string.Empty;
        }

      FullNetworkAddress fullNetworkAddress;
      // The address is parsed with 0 passed as the default port, and only its host part is checked
      // by the validator. The duplicate check below, however, uses the whole entered string.
      if (!FullNetworkAddress.TryParse(NetworkAddress, 0, out fullNetworkAddress) || !addressValidator.IsValid(fullNetworkAddress.Host))
        {
        return Resource.MessageInvalidNetworkAddress;
        }

      bool alreadyExists = addressValidator.Exist(NetworkAddress, AddressTypes.Host);
      if (alreadyExists)
        {
        return Resource.MessageDeviceAlreadyExists;
        }

      return null;
      }

    private ScannedVrmEntry CreateEntry(ScannedDeviceData scannedDevice)
      {
      object type;
      if (!scannedDevice.AdditionalData.TryGetValue(DeviceProperty.VrmType, out type) || (VrmType)type != vrmType)
        {
        Logger.DebugFormat("Sorting out {0} because it has wrong type.", scannedDevice.DeviceData.IpAddress);
        return null;
        }

      // Takes the first URL whose start matches the scheme case-insensitively; null entries in
      // AllUrls count as no match.
      string desiredUrl = scannedDevice.DeviceData.AllUrls.FirstOrDefault(url => url?.StartsWith(desiredScheme, StringComparison.OrdinalIgnoreCase) ?? false);
      Uri desiredUri;
      if (string.IsNullOrEmpty(desiredUrl) || !Uri.TryCreate(desiredUrl, UriKind.Absolute, out desiredUri))
        {
        Logger.DebugFormat("Sorting out {0} because ScannedDeviceData does not contain a URL with desired scheme {1}.", scannedDevice.DeviceData.IpAddress, desiredScheme);
        return null;
        }

      string networkAddress = desiredUri.Authority;
      if (addressValidator.Exist(networkAddress, AddressTypes.Address))
        {
        Logger.DebugFormat("Sorting out {0} because it is already configured.", networkAddress);
        return null;
        }

      Logger.DebugFormat("Creating entry - NetworkAddress: {0}; DisplayName: '{1}'", networkAddress, scannedDevice.DeviceData.DisplayName);
      return new ScannedVrmEntry(networkAddress, scannedDevice.DeviceData.DisplayName);
      }

    public event EventHandler StopScanning;

    void IScanResultConsumer.Add(IEnumerable<ScannedDeviceData> devices)
      {
      // Each batch is converted and added with a single AddRange. Devices that CreateEntry rejects
      // come back as null and are dropped before the add.
      scannedVrms.AddRange(devices.Select(CreateEntry).Where(e => e != null));
      }

    void IScanResultConsumer.AddDataToDevice(string address, IDictionary<DeviceProperty, object> additionalData)
      {
      }

    public void Dispose()
      {
      Dispose(true);
      GC.SuppressFinalize(this);
      }

    protected virtual void Dispose(bool disposing)
      {
      if (!disposed)
        {
        try
          {
          if (disposing)
            {
            // StopScanning is raised before the engine is disposed, so subscribers hear about the
            // stop while the engine still exists.
            RaiseStopScanning();
            scanEngine.Dispose();
            }
          }
        finally
          {
          // The flag is set in finally, so even if a StopScanning handler throws, a later Dispose
          // call does nothing.
          disposed = true;
          }
        }
      }

    protected void RaiseStopScanning()
      {
      StopScanning?.Invoke(this, EventArgs.Empty);
      }
    }
  }
