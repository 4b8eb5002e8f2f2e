using System;
using System.Linq;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.EventsAlarms.EventsModel;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;

namespace Ixdalin.Vms.Config.AlarmConfiguration.Events
{
	/// <summary>
	/// Cell copy/paste converter for the extra-data cell: the cell's value is the row's
	/// EventGridData, and pasting copies per-camera recording settings from the source row's device
	/// onto the target row's device.
	/// </summary>
	internal class AdditionalDataCellDataConverter : ICellDataConverter
	{
		private readonly EventsCtrl eventsCtrl;

		public AdditionalDataCellDataConverter(EventsCtrl eventsCtrl)
		{
			this.eventsCtrl = eventsCtrl;
		}

		public object GetCellData(UltraGridCell cell)
		{
			return (cell.Row.ListObject as UltraDataRow).Tag;
		}

		public void SetCellData(UltraGridCell cell, object data)
		{
			UltraDataRow ultraDataRow = cell.Row.ListObject as UltraDataRow;
			if (ultraDataRow == null)
			{
				return;
			}
			EventGridData eventGridData = ultraDataRow.Tag as EventGridData;
			EventGridData eventGridData2 = data as EventGridData;
			if (eventGridData2 == null || eventGridData == null)
			{
				return;
			}
			AdditionalDataModel additionalDataModel = eventsCtrl.GetAdditionalDataModel(eventGridData2);
			AdditionalDataModel additionalDataModel2 = eventsCtrl.GetAdditionalDataModel(eventGridData);
			// Pasting onto a row of the same device is ignored entirely.
			if (!additionalDataModel.DeviceId.Equals(additionalDataModel2.DeviceId))
			{
				bool flag = false;
				foreach (AdditionalDataItem copyFromAdditionalDataItem in additionalDataModel.GetDataItems())
				{
					// Cameras are matched by number; a source camera the target device lacks is
					// skipped, and SingleOrDefault throws if the target lists the same number
					// twice.
					AdditionalDataItem singleOrDefault = additionalDataModel2.GetDataItems().SingleOrDefault(x => x.CameraNumber == copyFromAdditionalDataItem.CameraNumber);
					if (singleOrDefault != null && singleOrDefault.AdditionalDataRecording != copyFromAdditionalDataItem.AdditionalDataRecording)
					{
						flag = true;
						// Marked dirty before the value changes.
						singleOrDefault.MarkDirty();
						singleOrDefault.AdditionalDataRecording = copyFromAdditionalDataItem.AdditionalDataRecording;
					}
				}
				// Rows are refreshed and the screen notified only when at least one setting
				// actually differed.
				if (flag)
				{
					eventsCtrl.MarkAllRows(eventGridData.DeviceId, eventGridData.StateConditionId, additionalDataModel2.HasCamerasSelected());
					eventsCtrl.RaiseDataChangedEvent(new EventArgs());
				}
			}
		}
	}
}
