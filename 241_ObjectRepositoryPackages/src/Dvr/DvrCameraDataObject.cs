/*
 * Describes one camera input on a DVR server as a persisted object. It stores only its own fields:
 * the input number, the dome flags and an optional network camera address. Type, protocol, ProgId,
 * network address, credentials and connection string are read live from the owning server each
 * time they are accessed. Those derived members therefore need Owner to be a
 * DvrServerDeviceDataObject: a different owner type makes them throw InvalidCastException, and a
 * null owner a NullReferenceException. Predefined dome positions are loaded lazily into the base
 * dictionary on first read.
 */
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Network;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Reflection;

namespace ObjectRepository.Packages.Dvr
{
  [DataClass(typeof (DvrPackage))]
  public class DvrCameraDataObject : CameraDataObject, VideoSDKCameraDataObject, INamedObject, VideoSDKDomeCamera, IDomeCamera, IConnectionStringProvider, INetworkDevice, IAdditionalNetworkAddressDevice, IMappableCamera, IDvrCamera
  {
    protected DvrCameraDataObject()
    {
    }

    /// <summary>
    /// The display name goes straight to the backing field, while the input number goes through its
    /// persisted setter.
    /// </summary>
    public DvrCameraDataObject(string displayName, int videoInputNumber)
    {
      this._DisplayName = displayName;
      this.VideoInputNumber = videoInputNumber;
    }

    public DvrServerDeviceDataObject DvrServer
    {
      get
      {
        return (DvrServerDeviceDataObject) this.Owner;
      }
    }

    [DataMember]
    public bool IsInitialDomeCamera
    {
      get
      {
        // Reads the stored value through the base indexer, keyed by the accessor method that is
        // running. The same pattern backs every [DataMember] property here.
        return (bool) this[MethodBase.GetCurrentMethod()];
      }
      set
      {
        this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
      }
    }

    [DataMember]
    public bool HasInitialDomeProtocol
    {
      get
      {
        return (bool) this[MethodBase.GetCurrentMethod()];
      }
      set
      {
        this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
      }
    }

    /// <summary>
    /// Dome protocol support follows the stored IsInitialDomeCamera flag, not
    /// HasInitialDomeProtocol.
    /// </summary>
    public override bool HasDomeProtocol
    {
      get
      {
        return this.IsInitialDomeCamera;
      }
    }

    protected override int InputNumber
    {
      get
      {
        return this.VideoInputNumber;
      }
    }

    public static bool IsNetworkCameraIpAddress(string networkCameraIpAddress)
    {
      if (networkCameraIpAddress == null)
        return false;
      if (networkCameraIpAddress.Length == 0)
        return false;
      if (networkCameraIpAddress == "0.0.0.0")
        return false;
      return true;
    }

    public bool IsNetworkCamera
    {
      get
      {
        return DvrCameraDataObject.IsNetworkCameraIpAddress(this.NetworkCameraIpAddress);
      }
    }

    [DataMember]
    public int VideoInputNumber
    {
      get
      {
        return (int) this[MethodBase.GetCurrentMethod()];
      }
      set
      {
        this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
      }
    }

    public VideoSDKConnectable ParentDevice
    {
      get
      {
        return this.DvrServer.VideoSDKConnectable;
      }
    }

    [DataMember]
    public string NetworkCameraIpAddress
    {
      get
      {
        return (string) this[MethodBase.GetCurrentMethod()];
      }
      set
      {
        this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
      }
    }

    [DataMember]
    public int NetworkCameraVideoInputNumber
    {
      get
      {
        return (int) this[MethodBase.GetCurrentMethod()];
      }
      set
      {
        this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
      }
    }

    protected override bool IsVideoApiCompatible
    {
      get
      {
        return this.DvrServer.Type.IsVideoApiCompatible;
      }
    }

    protected override string DeviceType
    {
      get
      {
        return this.DvrServer.DeviceType;
      }
    }

    protected override ICameraType Type
    {
      get
      {
        // Builds a new CameraType on every read from the server's API compatibility, protocol,
        // device type and friendly name, with fixed true and false flags.
        return new CameraType(this.IsVideoApiCompatible, true, this.Protocol, this.DeviceType, this.DvrServer.FriendlyName, false);
      }
    }

    public override string ProgId
    {
      get
      {
        return this.DvrServer.ProgId;
      }
      // Assigned values are discarded, so the getter keeps returning the owning server's ProgId.
      set
      {
      }
    }

    public override bool IsInstantPlaybackCompatible
    {
      get
      {
        return false;
      }
    }

    public override string Protocol
    {
      get
      {
        return this.DvrServer.Type.Protocol;
      }
    }

    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public override Dictionary<int, string> PredefinedPositionsDictionary
    {
      get
      {
        // The base dictionary is filled only while it is empty. If the position model returns
        // nothing, it is rebuilt on every read. A repeated PosNr makes Dictionary.Add throw
        // ArgumentException.
        if (base.PredefinedPositionsDictionary.Count == 0)
        {
          PredefinedPositionListModel positionListModel = new PredefinedPositionListModel(this);
          foreach (IPredefinedPosition predefinedPosition in positionListModel.PredefinedPositions)
            base.PredefinedPositionsDictionary.Add(predefinedPosition.PosNr, predefinedPosition.PosName);
        }
        return base.PredefinedPositionsDictionary;
      }
    }

    /// <summary>
    /// These are explicit implementations, reachable only through INetworkDevice, and both come
    /// from the owning server.
    /// </summary>
    string INetworkDevice.NetworkAddress
    {
      get
      {
        return this.DvrServer.NetworkAddress;
      }
    }

    NetworkCredential INetworkDevice.Credentials
    {
      get
      {
        // A new NetworkCredential is built on every read from the server's current user name and
        // password.
        return new NetworkCredential(this.DvrServer.UserName, this.DvrServer.UserPassword);
      }
    }

    public string AdditionalNetworkAddress
    {
      get
      {
        if (!this.IsNetworkCamera)
          return string.Empty;
        return this.NetworkCameraIpAddress;
      }
    }

    public INetworkDevice AddressMapper
    {
      get
      {
        // Wraps this camera in a new NetworkAddressMapper on every read.
        return new NetworkAddressMapper(this);
      }
    }

    public string LocalNetworkAddress
    {
      get
      {
        return this.DvrServer.LocalNetworkAddress;
      }
    }

    public string LocalProtocol
    {
      get
      {
        return this.Protocol;
      }
    }

    public override int NumberOfLiveStreams
    {
      get
      {
        string progId = this.ProgId;
        // Only the two listed proxy ProgIds give two live streams. Null, an empty string or any
        // other ProgId gives 1.
        if (progId == null || !(progId == "GCA.DVR5000.DeviceProxy") && !(progId == "GCA.DivarNetwork.DeviceProxy"))
          return 1;
        return 2;
      }
    }

    public string ConnectionString
    {
      get
      {
        // Read through ParentDevice from the server's VideoSDKConnectable, so it fails the same
        // way as the other server-derived members when the owner is wrong or missing.
        return this.ParentDevice.ConnectionString;
      }
    }
  }
}
