/*
 * Represents one monitor cell of an AmgRow. It stores the camera shown, the decoder channel, a
 * panoramic camera preset number and the cell's column index, all through the DataObject indexer
 * keyed by each accessor's MethodBase. Only the internal constructor sets the column, and AmgRow
 * uses it when it pads or clones rows.
 */
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using System.Reflection;

namespace ObjectRepository.Packages.Core
{
  [AuditTrailClass(DomainCategory.System, "DeviceType_Monitor", true)]
  [DataClass(typeof(AnalogMonitorPackage))]
  public class AnalogMonitorDataObject : DataObject
  {
    private AnalogMonitorDataObject()
    {
    }

    internal AnalogMonitorDataObject(int columnIndex) => this.ColumnIndex = columnIndex;

    [DataMember]
    public CameraDataObject Camera
    {
      get => (CameraDataObject) (DataObject) this[MethodBase.GetCurrentMethod()];
      set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }

    [DataMember]
    public int PanoramicCameraPresetNumber
    {
      get => (int) this[MethodBase.GetCurrentMethod()];
      set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }

    [DataMember]
    public DecoderChannelDataObject DecoderChannel
    {
      get => (DecoderChannelDataObject) (DataObject) this[MethodBase.GetCurrentMethod()];
      set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }

    /// <summary>
    /// AmgRow.Clone places each copy at this index, so the index has to match the cell's slot in
    /// its row.
    /// </summary>
    [DataMember]
    public int ColumnIndex
    {
      get => (int) this[MethodBase.GetCurrentMethod()];
      set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }
  }
}
