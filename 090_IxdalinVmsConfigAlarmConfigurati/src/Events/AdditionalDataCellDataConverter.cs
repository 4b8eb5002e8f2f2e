/*
 * Copies per-camera additional-data recording settings from one event grid row to another:
 * GetCellData hands out the row's tagged EventGridData as the cell value, and SetCellData takes
 * that object from a source row and applies its settings to the target row's model, which it gets
 * from EventsCtrl.
 */
using System;
using System.Linq;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.EventsAlarms.EventsModel;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;

namespace Ixdalin.Vms.Config.AlarmConfiguration.Events
{
	internal class AdditionalDataCellDataConverter : ICellDataConverter
	{
		private readonly EventsCtrl eventsCtrl;

		public AdditionalDataCellDataConverter(EventsCtrl eventsCtrl)
		{
			this.eventsCtrl = eventsCtrl;
		}

		public object GetCellData(UltraGridCell cell)
		{
			// The whole row tag is returned instead of the cell value, so a copy carries the full
			// source row object.
			return (cell.Row.ListObject as UltraDataRow).Tag;
		}

		public void SetCellData(UltraGridCell cell, object data)
		{
			UltraDataRow ultraDataRow = cell.Row.ListObject as UltraDataRow;
			if (ultraDataRow == null)
			{
				return;
			}
			EventGridData targetEventGridData = ultraDataRow.Tag as EventGridData;
			EventGridData sourceEventGridData = data as EventGridData;
			if (sourceEventGridData == null || targetEventGridData == null)
			{
				return;
			}
			AdditionalDataModel sourceAdditionalDataModel = eventsCtrl.GetAdditionalDataModel(sourceEventGridData);
			AdditionalDataModel targetAdditionalDataModel = eventsCtrl.GetAdditionalDataModel(targetEventGridData);
			// Nothing is copied when both models report the same DeviceId.
			if (!sourceAdditionalDataModel.DeviceId.Equals(targetAdditionalDataModel.DeviceId))
			{
				bool settingChanged = false;
				foreach (AdditionalDataItem copyFromAdditionalDataItem in sourceAdditionalDataModel.GetDataItems())
				{
					// Items are matched by CameraNumber, and cameras missing from the target are
					// skipped; SingleOrDefault throws if the target has two items with one camera
					// number.
					AdditionalDataItem targetAdditionalDataItem = targetAdditionalDataModel.GetDataItems().SingleOrDefault(x => x.CameraNumber == copyFromAdditionalDataItem.CameraNumber);
					if (targetAdditionalDataItem != null && targetAdditionalDataItem.AdditionalDataRecording != copyFromAdditionalDataItem.AdditionalDataRecording)
					{
						settingChanged = true;
						targetAdditionalDataItem.MarkDirty();
						targetAdditionalDataItem.AdditionalDataRecording = copyFromAdditionalDataItem.AdditionalDataRecording;
					}
				}
				if (settingChanged)
				{
					// This runs only when at least one flag changed, so an unchanged copy marks no
					// rows and raises no event.
					eventsCtrl.MarkAllRows(targetEventGridData.DeviceId, targetEventGridData.StateConditionId, targetAdditionalDataModel.HasCamerasSelected());
					eventsCtrl.RaiseDataChangedEvent(new EventArgs());
				}
			}
		}
	}
}
