/*
 * Represents one alarm input on a DVR server. It persists only its input number and reads network
 * address and credentials from the owning DvrServerDeviceDataObject, so those members depend on
 * that owner.
 */
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using System.Net;
using System.Reflection;

namespace ObjectRepository.Packages.Dvr
{
  [DataClass(typeof (DvrPackage))]
  public class DvrInputDataObject : InputDataObject, INetworkDevice
  {
    public DvrServerDeviceDataObject DvrServer
    {
      get
      {
        // An owner of another type throws InvalidCastException here. A null owner returns null,
        // which then fails in NetworkAddress or Credentials.
        return (DvrServerDeviceDataObject) this.Owner;
      }
    }

    public DvrInputDataObject()
    {
    }

    public DvrInputDataObject(string displayName, int alarmInputNumber)
    {
      this._DisplayName = displayName;
      this.AlarmInputNumber = alarmInputNumber;
    }

    [DataMember]
    public int AlarmInputNumber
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

    public string NetworkAddress
    {
      get
      {
        return this.DvrServer.NetworkAddress;
      }
    }

    public NetworkCredential Credentials
    {
      get
      {
        // A new credential is built on every read from the server's current user name and
        // password.
        return new NetworkCredential(this.DvrServer.UserName, this.DvrServer.UserPassword);
      }
    }
  }
}
