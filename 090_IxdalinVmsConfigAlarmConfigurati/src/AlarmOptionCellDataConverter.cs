/*
 * Connects the alarm options column of an Infragistics grid to the AlarmGridItem stored in each
 * UltraDataRow's Tag. Reading a cell returns that item. Writing a different item into the cell
 * copies its camera, notification, workflow and AMG settings into the existing row's AlarmSetting,
 * so the target row keeps its own setting object. The cell image is then refreshed from
 * AlarmOptionsImageProvider. Child data objects are copied with DataObject.Clone or Clone rather
 * than shared by reference, while referenced devices and documents are assigned directly.
 */
using Ixdalin.Controls.Toolkit;
using ObjectRepository.Packages.EventsAndAlarms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinDataSource;
using ObjectRepository;

namespace Ixdalin.Vms.Config.AlarmConfiguration
{
  internal class AlarmOptionCellDataConverter : ICellDataConverter
  {

    public AlarmOptionCellDataConverter()
    {
    }
    
    public object GetCellData(UltraGridCell cell)
    {
      // Expects the list object to be an UltraDataRow and returns its Tag, normally the row's
      // AlarmGridItem.
      return (cell.Row.ListObject as UltraDataRow).Tag;
    }

    public void SetCellData(UltraGridCell cell, object data)
    {
      UltraDataRow dataRow = cell.Row.ListObject as UltraDataRow;

      if (dataRow == null)
      {
        return;
      }

      AlarmGridItem sourceAlarmGridItem = dataRow.Tag as AlarmGridItem;

      // Insert new settings
      AlarmGridItem newAlarmGridItem = data as AlarmGridItem;

      // A value that is not an AlarmGridItem, or the row's own item, changes nothing.
      if (newAlarmGridItem == null || sourceAlarmGridItem == newAlarmGridItem)
      {
        return;
      }

      // Keep ID But replace values!
      CopyCameraOptions(sourceAlarmGridItem, newAlarmGridItem.AlarmSetting);
      CopyNotificationSettings(sourceAlarmGridItem, newAlarmGridItem.AlarmSetting);
      CopyWorkflowSettings(sourceAlarmGridItem, newAlarmGridItem.AlarmSetting);
      CopyAmgSettings(sourceAlarmGridItem, newAlarmGridItem.AlarmSetting);

      // The image is computed from the target row's settings after all four copies.
      cell.Value = AlarmOptionsImageProvider.GetImage(sourceAlarmGridItem.AlarmSetting);
    }

    private static void CopyWorkflowSettings(AlarmGridItem item, AlarmSettingItem newSettings)
    {
      // Plain flags are assigned, and the WorkflowDocument reference is shared with the source
      // rather than cloned.
      item.AlarmSetting.IsRecordOnly = newSettings.IsRecordOnly;
      item.AlarmSetting.AutoClear = newSettings.AutoClear;
      item.AlarmSetting.FollowState = newSettings.FollowState;
      item.AlarmSetting.DenyClearingWhileStateLasts = newSettings.DenyClearingWhileStateLasts;
      item.AlarmSetting.AggregateEventsIntoExistingAlarm = newSettings.AggregateEventsIntoExistingAlarm;
      item.AlarmSetting.AllowComment = newSettings.AllowComment;
      item.AlarmSetting.ForceWorkflow = newSettings.ForceWorkflow;
      item.AlarmSetting.WorkflowDocument = newSettings.WorkflowDocument;
    }

    private static void CopyAmgSettings(AlarmGridItem item, AlarmSettingItem newSettings)
    {
      // Clear the AMG rows, then add new rows
      item.AlarmSetting.AmgRows.Clear();

      item.AlarmSetting.AlarmTitleAsOsd = newSettings.AlarmTitleAsOsd;
      item.AlarmSetting.AlarmTimeAsOsd = newSettings.AlarmTimeAsOsd;
      item.AlarmSetting.AlarmDateAsOsd = newSettings.AlarmDateAsOsd;
      item.AlarmSetting.AlarmCameraNameAsOsd = newSettings.AlarmCameraNameAsOsd;
      item.AlarmSetting.AlarmCameraNrAsOsd = newSettings.AlarmCameraNrAsOsd;
      item.AlarmSetting.OsdOnlyOnFirstMonitor = newSettings.OsdOnlyOnFirstMonitor;

      foreach (var amgRow in newSettings.AmgRows)
      {
        item.AlarmSetting.AmgRows.Add(amgRow.Clone());
      }
    }

    private static void CopyNotificationSettings(AlarmGridItem item, AlarmSettingItem newSettings)
    {
      if (newSettings.AlarmNotificationSettings == null)
      {
        item.AlarmSetting.AlarmNotificationSettings = null;
        return;
      }

      // The target gets a cloned notification item, and SmtpServer is then assigned explicitly so
      // both items point at the same server object.
      item.AlarmSetting.AlarmNotificationSettings = DataObject.Clone(newSettings.AlarmNotificationSettings) as AlarmNotificationItem;

      item.AlarmSetting.AlarmNotificationSettings.SmtpServer = newSettings.AlarmNotificationSettings.SmtpServer;
    }

    private static void CopyCameraOptions(AlarmGridItem item, AlarmSettingItem newSettings)
    {
      // Clear
      item.AlarmSetting.AlarmCameraSettings.Clear();

      // properly clone the DO and copy
      foreach (AlarmCameraItem myDo in newSettings.AlarmCameraSettings)
      {
        // Clones that are not an AlarmCameraItem are skipped; for the rest, camera, aux command,
        // owner and preset are then set from the original so the copy refers to the same objects.
        if (DataObject.Clone(myDo) is AlarmCameraItem copyDo)
        {
          item.AlarmSetting.AlarmCameraSettings.Add(copyDo);

          copyDo.Camera = myDo.Camera;
          copyDo.AuxCommand = myDo.AuxCommand;
          copyDo.Owner = myDo.Owner;
          copyDo.PredefinedPosition = myDo.PredefinedPosition;
        }
      }
    }
  }
}
