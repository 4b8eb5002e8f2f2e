/*
 * Represents one relay output on a DVR server. It persists its relay number and an
 * IsNotControllable flag, and reads network address and credentials from the owning
 * DvrServerDeviceDataObject.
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
  [DataClass(typeof(DvrPackage))]
  public class DvrRelayDataObject : RelayDataObject, INetworkDevice
  {
    public DvrServerDeviceDataObject DvrServer
    {
      get
      {
        // An owner of another type throws InvalidCastException. A null owner returns null and then
        // fails in NetworkAddress or Credentials.
        return (DvrServerDeviceDataObject) this.Owner;
      }
    }

    public DvrRelayDataObject()
    {
    }

    public DvrRelayDataObject(string displayName, int relayNumber, bool isNotControllable)
    {
      // The display name goes straight to the backing field, while the number and flag go through
      // their persisted setters.
      this._DisplayName = displayName;
      this.RelayNumber = relayNumber;
      this.IsNotControllable = isNotControllable;
    }

    [DataMember]
    public int RelayNumber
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

    [DataMember]
    public bool IsNotControllable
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
        // A new credential is built on every read, so it reflects the server's user name and
        // password at that moment.
        return new NetworkCredential(this.DvrServer.UserName, this.DvrServer.UserPassword);
      }
    }
  }
}
