/*
 * Represents one row of an analog monitor group. It binds to an AnalogMonitorGroupDataObject and
 * owns an AnalogMonitorRow of AnalogMonitorDataObject cells. The constructor sizes the row from
 * the group's ColumnCount. SynchronizeColumnCount brings the row back in line after the group's
 * column count changes. Clone builds a separate row whose monitor cells are new objects.
 */
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using System.Collections.Generic;
using System.Reflection;

namespace ObjectRepository.Packages.Core
{
  [DataClass(typeof(AnalogMonitorPackage))]
  public class AmgRow : DataObject
  {
    private AmgRow()
    {
    }

    public AmgRow(AnalogMonitorGroupDataObject amg)
    {
      this.Amg = amg;
      this.Row = new AnalogMonitorRow(0, amg.ColumnCount);
    }

    /// <summary>
    /// Trims or pads the row to the group's ColumnCount. With 5 cells and 3 group columns, it nulls
    /// column 4 and then column 3, from the top down. With 2 cells and 4 group columns, it adds new
    /// monitors at columns 2 and 3.
    /// </summary>
    public void SynchronizeColumnCount()
    {
      if (this.Row.Count == this.Amg.ColumnCount)
        return;
      if (this.Row.Count > this.Amg.ColumnCount)
      {
        for (int index = this.Row.Count - 1; index >= this.Amg.ColumnCount; --index)
          this.Row.SetMonitorAtColumn(index, null);
      }
      else
      {
        for (int count = this.Row.Count; count < this.Amg.ColumnCount; ++count)
          this.Row.SetMonitorAtColumn(count, new AnalogMonitorDataObject(count));
      }
    }

    [DataMember(Binding.Dependency)]
    public AnalogMonitorGroupDataObject Amg
    {
      get => (AnalogMonitorGroupDataObject) (DataObject) this[MethodBase.GetCurrentMethod()];
      private set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }

    [DataMember(typeof (AnalogMonitorRow))]
    internal AnalogMonitorRow Row
    {
      get => (AnalogMonitorRow) (DataObject) this[MethodBase.GetCurrentMethod()];
      private set => this[MethodBase.GetCurrentMethod()] = (ValueAccessor) value;
    }

    public int ColumnCount => this.Row.Count;

    public AnalogMonitorDataObject GetMonitorAtColumn(int index) => this.Row.GetMonitorAtColumn(index);

    /// <summary>
    /// Each copied cell is a new monitor at the same ColumnIndex with the same Camera,
    /// DecoderChannel and preset number. RowIndex is carried over as well.
    /// </summary>
    public AmgRow Clone()
    {
      AmgRow amgRow = new AmgRow(this.Amg);
      amgRow.Row.RowIndex = this.Row.RowIndex;
      foreach (AnalogMonitorDataObject monitor in this.Row)
      {
        AnalogMonitorDataObject monitorDataObject = new AnalogMonitorDataObject(monitor.ColumnIndex);
        monitorDataObject.Camera = monitor.Camera;
        monitorDataObject.DecoderChannel = monitor.DecoderChannel;
        monitorDataObject.PanoramicCameraPresetNumber = monitor.PanoramicCameraPresetNumber;
        amgRow.Row.SetMonitorAtColumn(monitor.ColumnIndex, monitorDataObject);
      }
      return amgRow;
    }
  }
}
