using System;

namespace Ixdalin.Vms.Config.AlarmConfiguration.Events
{
    /// <summary>The state of the event grid's selection, which enables the page's toolbar buttons.</summary>
    internal class EnableStateArgs : EventArgs
    {
        public EnableStateArgs(bool isItemSelected, bool isCompoundEvent, bool isDeletable, bool isRenameable)
        {
            this.IsItemSelected = isItemSelected;
            this.IsCompoundEvent = isCompoundEvent;
            this.IsDeletable = isDeletable;
            this.IsRenameable = isRenameable;
        }

        public bool IsItemSelected { get; private set; }

        public bool IsCompoundEvent { get; private set; }

        public bool IsDeletable { get; private set; }

        public bool IsRenameable { get; private set; }
    }
}
