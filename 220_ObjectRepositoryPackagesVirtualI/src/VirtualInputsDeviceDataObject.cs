/*
 * Defines the device object of the virtual inputs package, limited to one instance; its display
 * name comes from the localized resource and its children are the virtual inputs.
 */
using ObjectRepository.TypeSystem;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;

namespace ObjectRepository.Packages.VirtualInputs
{
  /// <summary>
  /// VirtualInputsDeviceDataObject -- device holding the virtual inputs
  /// </summary>
  [DataClass(typeof(VirtualInputsPackage), SecurityCheck = Secured.None)]
  [InstanceLimit(1)]
  public class VirtualInputsDeviceDataObject : CoreDataObject
  {    
     /// <summary>
    /// DisplayName --  override Property of _DisplayName
    /// </summary>
    public override string DisplayName
    {
      // The getter ignores _DisplayName, so a name set through the setter is stored but not
      // returned here.
      get { return Resources.VirtualInputsDeviceName; }
      set { _DisplayName = value; }
    }

    /// <summary>
    /// Inputs
    /// </summary>
    [Child, DataMember(typeof(VirtualInputDataObject), Binding.Dependency)]
    public ValueCollection<VirtualInputDataObject> Inputs
    {
      // A new wrapper over the indexed value and this owner is built on each read.
      get { return new ValueCollection<VirtualInputDataObject>(this[System.Reflection.MethodBase.GetCurrentMethod()], this); }
    }
  }
}
