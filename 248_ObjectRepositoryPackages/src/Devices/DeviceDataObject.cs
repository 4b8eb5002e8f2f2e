/*
 * Base class for the device objects. It adds the IsBypassed flag, a DeviceTypeDisplayName that is
 * empty by default, and the ServerId seen through IDeviceDataObject. The three Translate helpers
 * pass a LAN address, protocol or streaming protocol to the translator that
 * NetworkAddressTranslatorProvider returns for this object's Broker.
 */
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Network;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using System;
using System.Reflection;

namespace ObjectRepository.Packages.Devices
{
  [DataClass(typeof(DevicePackage), SecurityCheck = Secured.ReadWrite)]
  public class DeviceDataObject : CoreDataObject, IDeviceDataObject
  {
    /// <summary>
    /// The type check runs before the broker is touched. A device that does not implement
    /// IMappableNetworkDevice gets an InvalidOperationException rather than a translated value. The
    /// two helpers below follow the same rule.
    /// </summary>
    protected string TranslateAddress(string lanAddress)
    {
      if (!(this is IMappableNetworkDevice))
        throw new InvalidOperationException("TranslateAddress is only supported for objects that implement " + typeof (IMappableNetworkDevice));
      return NetworkAddressTranslatorProvider.Get(this.Broker).TranslateAddress(lanAddress);
    }

    protected string TranslateProtocol(string protocol, string lanAddress)
    {
      if (!(this is IMappableNetworkDevice))
        throw new InvalidOperationException("TranslateProtocol is only supported for objects that implement " + typeof (IMappableNetworkDevice));
      return NetworkAddressTranslatorProvider.Get(this.Broker).TranslateProtocol(protocol, lanAddress);
    }

    protected StreamingProtocol TranslateStreamingProtocol(
      StreamingProtocol streamingProtocol,
      string lanAddress)
    {
      if (!(this is IMappableNetworkDevice))
        throw new InvalidOperationException("TranslateStreamingProtocol is only supported for objects that implement " + typeof (IMappableNetworkDevice));
      return NetworkAddressTranslatorProvider.Get(this.Broker).TranslateStreamingProtocol(streamingProtocol, lanAddress);
    }

    /// <summary>
    /// Empty unless a subclass overrides it.
    /// </summary>
    public virtual string DeviceTypeDisplayName => string.Empty;

    [DataMember]
    [AuditTrailMember(DomainType.DeviceType, "IsBypassed", IncludeMode.BySuperObject, DomainCategory.Devices)]
    public bool IsBypassed
    {
      get => (bool) this[MethodBase.GetCurrentMethod()];
      set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }

    /// <summary>
    /// Exposes the inherited ServerId to IDeviceDataObject callers.
    /// </summary>
    Guid IDeviceDataObject.ServerId => base.ServerId;
  }
}
