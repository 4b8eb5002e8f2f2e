/*
 * Stores the map placement of one device. It holds latitude, longitude and altitude, the azimuth
 * with view angle and length, the dome azimuth and flat tilt, and whether the device shows on all
 * levels. Each value goes through the DataObject indexer keyed by the accessor's MethodBase.
 * Device is bound as a dependency and is also exposed as IDeviceDataObject for IGeoInformation
 * callers. DevicePackage.Upgrade's version 6 step removes every instance of this type.
 */
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.TypeSystem;
using System.Reflection;

namespace ObjectRepository.Packages.Devices
{
  [DataClass(typeof(ObjectRepository.Packages.Devices.DevicePackage), SecurityCheck = Secured.None)]
  public class GeoInformationCameraDataObject : DataObject, ICameraGeoInformation, IGeoInformation
  {
    [DataMember(Binding.Dependency)]
    public DeviceDataObject Device
    {
      get => (DeviceDataObject) (DataObject) this[MethodBase.GetCurrentMethod()];
      set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }

    /// <summary>
    /// DeviceDataObject implements IDeviceDataObject, so the stored device converts implicitly.
    /// </summary>
    IDeviceDataObject IGeoInformation.Device => this.Device;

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
    public double DomeAzimuth
    {
      get => (double) this[MethodBase.GetCurrentMethod()];
      set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }

    [DataMember]
    public double DomeTiltFlat
    {
      get => (double) this[MethodBase.GetCurrentMethod()];
      set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }

    /// <summary>
    /// DomeAzimuth is a plain double with no unset state. This flag is stored as a separate member,
    /// and nothing in this class ties the two together.
    /// </summary>
    [DataMember]
    public bool IsDomeAzimuthSet
    {
      get => (bool) this[MethodBase.GetCurrentMethod()];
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

    [DataMember]
    public bool IsVisibleOnAllLevels
    {
      get => (bool) this[MethodBase.GetCurrentMethod()];
      set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }
  }
}
