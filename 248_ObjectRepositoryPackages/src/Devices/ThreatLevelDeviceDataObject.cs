/*
 * Device object that Install and Upgrade's version 7 step each add once when it is missing.
 */
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.Devices
{
  [AuditTrailClass(DomainCategory.System, "ThreatLevelDevice")]
  [DataClass(typeof(DevicePackage), SecurityCheck = Secured.None)]
  public class ThreatLevelDeviceDataObject : DeviceDataObject
  {
    public ThreatLevelDeviceDataObject()
    {
    }

    public ThreatLevelDeviceDataObject(string displayName) => this._DisplayName = displayName;

    /// <summary>
    /// Reads always return the resource name. Writes still store into _DisplayName but never change
    /// what this getter returns.
    /// </summary>
    public override string DisplayName
    {
      get => Res.ThreatLevelDeviceName;
      set => this._DisplayName = value;
    }
  }
}
