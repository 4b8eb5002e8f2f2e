using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixdalin.Vms.Core.EventTree;
using Ixdalin.Vms.Filter;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.EventsAlarms.DataAccessor;
using ObjectRepository.Packages.EventsAndAlarms;

namespace Ixdalin.Vms.Config.AlarmConfiguration.Events
{
    /// <summary>The debounce tab: the debounce time (ms) of the selected event type; saved on accept.</summary>
    internal class DebounceSettingsCtrl : UserControl
    {
        private readonly NumericUpDown debounceTime = new NumericUpDown { Maximum = 3600000, Increment = 100, Dock = DockStyle.Top };
        private readonly Dictionary<EventTypeDataObject, int> changes = new Dictionary<EventTypeDataObject, int>();
        private EventTypeDataObject eventType;
        private bool showing;

        public DebounceSettingsCtrl()
        {
            this.Controls.Add(this.debounceTime);
            this.debounceTime.ValueChanged += this.OnValueChanged;
        }

        internal event EventHandler DataChanged;

        internal DebounceDataAccessor DataAccessor { get; set; }

        internal void Init(IFilterFactory factory, IList<string> recentList)
        {
        }

        internal void OnShowData(EventNode node)
        {
            this.eventType = node.EventTypeDO;
            int value;
            if (!this.changes.TryGetValue(this.eventType, out value))
            {
                value = this.DataAccessor.GetDebounceTime(this.eventType);
            }

            this.showing = true;
            this.debounceTime.Value = Math.Max(this.debounceTime.Minimum, Math.Min(this.debounceTime.Maximum, value));
            this.showing = false;
        }

        private void OnValueChanged(object sender, EventArgs e)
        {
            if (this.showing || this.eventType == null)
            {
                return;
            }

            this.changes[this.eventType] = (int)this.debounceTime.Value;
            var handler = this.DataChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        internal void BeforeAccept()
        {
            foreach (var change in this.changes)
            {
                this.DataAccessor.SetDebounceTime(change.Key, change.Value);
            }
        }

        internal void AfterAccept(bool currentViewStaysVisible)
        {
            this.changes.Clear();
        }

        internal void Cancel()
        {
            this.changes.Clear();
            if (this.eventType != null)
            {
                this.OnShowData(new EventNode(this.eventType));
            }
        }

        internal void OnActivate()
        {
            this.changes.Clear();
        }
    }
}
