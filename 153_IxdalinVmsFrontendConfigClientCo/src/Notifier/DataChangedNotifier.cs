using System;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Notifier
{
    /// <summary>
    /// Passes the changes a device editor makes on to the device tree page (registered as
    /// "DeviceEditorDataChangedNotifier"), which updates the tree or the dirty state.
    /// </summary>
    public class DataChangedNotifier
    {
        public event EventHandler<DataChangedEventArgs> DataChanged;

        public void RaiseDataChanged(object sender, DataChangedEventArgs e)
        {
            DataChanged?.Invoke(sender, e);
        }
    }

    public class DataChangedEventArgs : EventArgs
    {
        public DataChangedEventArgs(DataChangedAction dataChangedAction)
        {
            DataChangedAction = dataChangedAction;
        }

        public DataChangedAction DataChangedAction { get; }
    }

    public enum DataChangedAction
    {
        UpdateTree,
        SetDirty,
        UpdateDirty,
        UserBased
    }
}
