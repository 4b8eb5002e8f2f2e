/*
 * Internal data object holding a device's latitude, longitude, altitude, azimuth, view angle and
 * view length. Each value is stored through the DataObject indexer keyed by the accessor's
 * MethodBase. Unlike GeoInformationCameraDataObject, it has no dome or level fields and implements
 * no geo interfaces.
 */
using ObjectRepository.TypeSystem;
using System.Reflection;

namespace ObjectRepository.Packages.Devices
{
  [DataClass(typeof(ObjectRepository.Packages.Devices.DevicePackage), SecurityCheck = Secured.None)]
  internal class GeoInformationDataObject : DataObject
  {
    /// <summary>
    /// Bound as a dependency on the DeviceDataObject it describes.
    /// </summary>
    [DataMember(Binding.Dependency)]
    public DeviceDataObject Device
    {
      get => (DeviceDataObject) (DataObject) this[MethodBase.GetCurrentMethod()];
      set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }

    [DataMember]
    public double Latitude
    {
      get => (double) this[MethodBase.GetCurrentMethod()];
      set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }

    [DataMember]
    public double Longitude
    {
      get => (double) this[MethodBase.GetCurrentMethod()];
      set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }

    [DataMember]
    public double Azimuth
    {
      get => (double) this[MethodBase.GetCurrentMethod()];
      set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }

    [DataMember]
    public double ViewAngle
    {
      get => (double) this[MethodBase.GetCurrentMethod()];
      set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }

    [DataMember]
    public double ViewLength
    {
      get => (double) this[MethodBase.GetCurrentMethod()];
      set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }

    [DataMember]
    public double Altitude
    {
      get => (double) this[MethodBase.GetCurrentMethod()];
      set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }
  }
}
