/*
 * Holds four boolean settings of the analog monitor package in one data object marked
 * InstanceLimit(1). Each accessor passes its own MethodBase as the key to the DataObject indexer.
 * A write wraps the bool in a ValueAccessor, and a read casts the stored value back to bool.
 */
using ObjectRepository.TypeSystem;
using System.Reflection;

namespace ObjectRepository.Packages.Core
{
  [InstanceLimit(1)]
  [DataClass(typeof(AnalogMonitorPackage))]
  public class AmgGlobalSettings : DataObject
  {
    [DataMember]
    public bool BlankNotUsedMonitors
    {
      get => (bool) this[MethodBase.GetCurrentMethod()];
      set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }

    [DataMember]
    public bool EnableNotConfiguredWorkstations
    {
      get => (bool) this[MethodBase.GetCurrentMethod()];
      set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }

    [DataMember]
    public bool DecodersUseAnyStream
    {
      get => (bool) this[MethodBase.GetCurrentMethod()];
      set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }

    [DataMember]
    public bool WarnAboutExistingAmgConfiguration
    {
      get => (bool) this[MethodBase.GetCurrentMethod()];
      set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }
  }
}
