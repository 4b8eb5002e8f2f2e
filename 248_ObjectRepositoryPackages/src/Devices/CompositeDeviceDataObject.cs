/*
 * Device object that another data object can hold. Parent stores the holder and Owner reads it.
 * The explicit Composite.Owner setter keeps only DataObject values, so any other object is stored
 * as null.
 */
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem;
using System.Reflection;

namespace ObjectRepository.Packages.Devices
{
  [DataClass(typeof(DevicePackage), SecurityCheck = Secured.None)]
  public class CompositeDeviceDataObject : DeviceDataObject, Composite
  {
    [DataMember(Binding.Dependency)]
    public DataObject Parent
    {
      get => (DataObject) this[MethodBase.GetCurrentMethod()];
      set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }

    /// <summary>
    /// The object that holds this device: its parent.
    /// </summary>
    public DataObject Owner => this.Parent;

    object Composite.Owner
    {
      get => this.Parent;
      set => this.Parent = value as DataObject;
    }
  }
}
