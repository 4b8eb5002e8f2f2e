/*
 * Describes an encoder device whose behaviour is chosen by its stored AnyEncoderType. In Any mode
 * it builds its own connection details from its stored address and credentials. In Mjpeg and Rtsp
 * mode it takes ProgId, Protocol, ConnectionString and StreamingProtocol from its Parent, so that
 * parent must implement VideoSDKConnectable. Stored members read and write the base indexer keyed
 * by the current accessor method. Every mode switch throws ArgumentOutOfRangeException for an enum
 * value outside the three handled members.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Ixdalin.VideoSDK.Device;
using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.VideoSDK;

namespace ObjectRepository.Packages.Vcs
{
  [DataClass(typeof(VcsPackage))]
  public class AnyEncoderDataObject : EncoderDeviceDataObject, ISDKDevice, IProtectedDevice, IPingable, VideoSDKConnectable, Ixdalin.Cctv.DeviceApi.INetworkDevice
  {
    #region Construction

    public AnyEncoderDataObject()
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Persisted as an integer: the setter casts the enum to int and the getter casts it back, so
    /// any stored int that is not Any, Mjpeg or Rtsp makes the switch-based properties below throw.
    /// </summary>
    [DataMember(StorageMode = StorageMode.Field, ValueDataType = ValueDataType.Integer)]
    public Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum AnyEncoderType
    {
      get { return (Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum)(int)this[MethodInfo.GetCurrentMethod()]; }
      set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
    }

    /// <summary>
    /// Stored under the type key "NetworkAddress", which the NetworkAddress override reads and
    /// writes through this property.
    /// </summary>
    [DataMember(TypeKey = "NetworkAddress")]
    public string LocalNetworkAddress
    {
      get { return (string)this[MethodInfo.GetCurrentMethod()]; }
      set { this[MethodInfo.GetCurrentMethod()] = value; }
    }

    [DataMemberReference]
    public override string NetworkAddress
    {
      get { return LocalNetworkAddress; }
      set { LocalNetworkAddress = value; }
    }

    [DataMember]
    public override string UserName
    {
      get { return (string)this[MethodInfo.GetCurrentMethod()]; }
      set { this[MethodInfo.GetCurrentMethod()] = value; }
    }

    [DataMember]
    public override string Password
    {
      get { return (string)this[MethodInfo.GetCurrentMethod()]; }
      set { this[MethodInfo.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// These identity members return fixed values; their setters discard what is assigned, so a
    /// caller's assignment has no effect.
    /// </summary>
    public override int DeviceType
    {
      get { return 0; }
      set { }
    }

    public override string VsdkDeviceTypeName
    {
      get { return DeviceTypeEnum.Unknown.ToString(); }
      set { }
    }

    public override string VrmDeviceType
    {
      get { return "Unknown"; }
      set { }
    }

    /// <summary>
    /// Picks a localized resource string per mode; the setter is empty, so the name always follows
    /// AnyEncoderType.
    /// </summary>
    public override string FriendlyName
    {
      get
      {
        switch (AnyEncoderType)
        {
          case Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum.Any:
            return Resources.AnyEncoderDeviceType;
          case Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum.Mjpeg:
            return Resources.JpegCameraDeviceType;
          case Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum.Rtsp:
            return Resources.RtspCameraDeviceType;
          default:
            throw new ArgumentOutOfRangeException(string.Format("Yet not supported AnyEncoderType: {0}", AnyEncoderType));
        }
      }
      set { }
    }

    public override int MaxRecordingQualities
    {
      get { return 0; }
    }

    /// <summary>
    /// Builds a new EncoderType object on every read, named after the current mode.
    /// </summary>
    protected override Ixdalin.Cctv.DeviceApi.IEncoderType Type
    {
      get
      {
        switch (AnyEncoderType)
        {
          case Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum.Any:
            return new EncoderType("MPEG2 Encoder");
          case Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum.Mjpeg:
            return new EncoderType("VSG JPEG Encoder");
          case Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum.Rtsp:
            return new EncoderType("VSG RTSP Encoder");
          default:
            throw new ArgumentOutOfRangeException(string.Format("Yet not supported AnyEncoderType: {0}", AnyEncoderType));
        }
      }
    }

    public string ConnectionString
    {
      get
      {
        switch (AnyEncoderType)
        {
          case Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum.Any:
            return string.Format ("{0}://{1}:{2}@{3}", Protocol, UserName, Password,
              Ixdalin.Net.FullNetworkAddress.Parse(NetworkAddress, 80));
          case Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum.Mjpeg:
          case Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum.Rtsp:
            // The explicit cast throws InvalidCastException if Parent does not implement
            // VideoSDKConnectable, and fails on member access if Parent is null.
            return ((Packages.VideoSDK.VideoSDKConnectable)Parent).ConnectionString;
          default:
            throw new ArgumentOutOfRangeException(string.Format("Yet not supported AnyEncoderType: {0}", AnyEncoderType));
        }
      }
    }

    public override string Protocol
    {
      get
      {
        switch (AnyEncoderType)
        {
          // This value also becomes the scheme prefix of ConnectionString in Any mode.
          case Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum.Any:
            return "rtsp";
          case Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum.Mjpeg:
          case Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum.Rtsp:
            return ((Packages.VideoSDK.VideoSDKConnectable)Parent).Protocol;
          default:
            throw new ArgumentOutOfRangeException(string.Format("Yet not supported AnyEncoderType: {0}", AnyEncoderType));
        }
      }
    }

    /// <summary>
    /// Any mode always streams over TCP; the other modes inherit whatever the parent reports.
    /// </summary>
    public Ixdalin.Cctv.DeviceApi.StreamingProtocol StreamingProtocol
    {
      get
      {
        switch (AnyEncoderType)
        {
          case Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum.Any:
            return Ixdalin.Cctv.DeviceApi.StreamingProtocol.Tcp;
          case Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum.Mjpeg:
          case Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum.Rtsp:
            return ((Packages.VideoSDK.VideoSDKConnectable)Parent).StreamingProtocol;
          default:
            throw new ArgumentOutOfRangeException(string.Format("Yet not supported AnyEncoderType: {0}", AnyEncoderType));
        }
      }
    }


    /// <summary>
    /// Any mode returns a fixed ProgId; the other modes return the parent's. The setter discards
    /// assignments.
    /// </summary>
    public string ProgId
    {
      get
      {
        switch (AnyEncoderType)
        {
          case Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum.Any:
            return "GCA.RTSP.DeviceProxy";
          case Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum.Mjpeg:
          case Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum.Rtsp:
            return ((Packages.VideoSDK.VideoSDKConnectable)Parent).ProgId;
          default:
            throw new ArgumentOutOfRangeException(string.Format("Yet not supported AnyEncoderType: {0}", AnyEncoderType));
        }
      }
      set { }
    }

    /// <summary>
    /// Returns a new list on each call holding only Local, so callers may change it without
    /// affecting later calls.
    /// </summary>
    public override IList<Packages.RecordingSettings.LiveStreamEnum> PossibleLiveStreamValues()
    {
      List<Packages.RecordingSettings.LiveStreamEnum> liveStreamEnums = new List<Packages.RecordingSettings.LiveStreamEnum>();
      liveStreamEnums.Add(Packages.RecordingSettings.LiveStreamEnum.Local);
      return liveStreamEnums;
    }

    [DataMember]
    public string Url
    {
      get { return (string)this[MethodInfo.GetCurrentMethod()]; }
      set { this[MethodInfo.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// True only in Any mode, where this object holds its own network address; Mjpeg and Rtsp
    /// devices report false.
    /// </summary>
    public bool IsPingable
    {
      get { return AnyEncoderType == Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum.Any; }
    }
    #endregion
  }
}
