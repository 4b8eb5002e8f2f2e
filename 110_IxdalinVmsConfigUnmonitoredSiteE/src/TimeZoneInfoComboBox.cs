/*
 * Fills a combo box with the system time zones, each wrapped in an item that shows its text
 * through a conversion function, with an optional placeholder item first. The public initializers
 * all funnel into one private Initialize, which rebuilds the list and picks a selection. When no
 * zone id is given, a one-shot DropDown handler later switches the selection to the local zone and
 * can remove the placeholder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Ixdalin.Vms.Config.UnmonitoredSiteExtensions
{
    internal class TimeZoneInfoComboBox : ComboBox
    {
        /// <summary>
        /// Wraps either one time zone or the placeholder; IsNullItem tells them apart, and for the
        /// placeholder TimeZoneInfo stays null.
        /// </summary>
        class ComboBoxItem
        {
            private readonly TimeZoneInfo tzi;

            private object NullItemValue { get; set; }
            internal bool IsNullItem { get; private set; }

            private Func<TimeZoneInfo, string> StringConversion { get; set; }

            internal ComboBoxItem(object nullItemValue)
            {
                NullItemValue = nullItemValue;
                IsNullItem = true;
            }

            internal ComboBoxItem(TimeZoneInfo tzinfo, Func<TimeZoneInfo, string> stringConversion)
            {
                IsNullItem = false;
                tzi = tzinfo;
                StringConversion = stringConversion;
            }

            internal TimeZoneInfo TimeZoneInfo
            {
                get { return tzi; }
            }

            public override string ToString()
            {
                // The placeholder shows its value's text; a placeholder created with a null value
                // has no zone either, so it falls through to an empty string.
                if (NullItemValue != null)
                {
                    return NullItemValue.ToString();
                }
                if (tzi != null)
                {
                    return StringConversion(tzi);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// The default display text. The conversion is copied into each item at Initialize, so
        /// setting it afterward only affects items built by a later Initialize.
        /// </summary>
        private Func<TimeZoneInfo, string> stringConversion = timeZoneInfo => timeZoneInfo.ToString();

        public Func<TimeZoneInfo, string> StringConversion
        {
            get { return stringConversion; }
            set { stringConversion = value; }
        }

        public TimeZoneInfo SelectedTimeZoneInfo
        {
            get
            {
                // Returns null both when nothing is selected and when the placeholder is selected.
                var item = SelectedItem as ComboBoxItem;

                if (item != null && !item.IsNullItem)
                {
                    return item.TimeZoneInfo;
                }
                return null;
            }
        }

        public void Initialize(string initialTimeZoneInfoIdSelection)
        {
            Initialize(null, false, false, initialTimeZoneInfoIdSelection);
        }

        public void InitializeWithNullItemValue(object nullItemValue, bool removeNullItemOnInitialDropDown)
        {
            Initialize(nullItemValue, true, removeNullItemOnInitialDropDown, null);
        }

        public void InitializeWithLocalTimeZoneInfo()
        {
            Initialize(null, false, false, TimeZoneInfo.Local.Id);
        }

        private EventHandler onInitialDropDown;

        private void Initialize(object nullItemValue, bool useNullItemValue, bool removeNullItemOnInitialDropDown, string initialTimeZoneInfoIdSelection)
        {
            Items.Clear();
            // Dropped so a later Initialize does not reuse an earlier handler. A handler already
            // attached that has not fired is detached here.
            DropDown -= onInitialDropDown;
            onInitialDropDown = null;

            foreach (var systemTimeZone in TimeZoneInfo.GetSystemTimeZones())
            {
                Items.Add(new ComboBoxItem(systemTimeZone, StringConversion));
            }

            if (useNullItemValue)
            {
                Items.Insert(0, new ComboBoxItem(nullItemValue));
            }

            if (string.IsNullOrEmpty(initialTimeZoneInfoIdSelection))
            {
                // First cannot fail here because the placeholder was just inserted at index 0.
                SelectedItem = useNullItemValue
                                   ? Items.Cast<ComboBoxItem>().First(item => item.IsNullItem)
                                   : null;

                onInitialDropDown = (s, e) => OnInitialDropDown(removeNullItemOnInitialDropDown);

                DropDown += onInitialDropDown;
            }
            else
            {
                // Ids are compared with ordinal, case-sensitive Equals; with no match,
                // FirstOrDefault gives null and nothing is selected.
                SelectedItem = Items.Cast<ComboBoxItem>().FirstOrDefault(item => !item.IsNullItem && item.TimeZoneInfo.Id.Equals(initialTimeZoneInfoIdSelection));
            }
        }


        private void OnInitialDropDown(bool removeNullItemOnInitialDropDown)
        {
            // Detaching first makes the handler run only on the first drop-down after each
            // Initialize.
            DropDown -= onInitialDropDown;

            if (removeNullItemOnInitialDropDown)
            {
                var nullitem = Items.Cast<ComboBoxItem>().FirstOrDefault(item => item.IsNullItem);
                if (nullitem != null)
                {
                    Items.Remove(nullitem);
                }
            }

            // First throws InvalidOperationException if no listed zone has the local zone's id.
            var item = Items.Cast<ComboBoxItem>().First(i => !i.IsNullItem && i.TimeZoneInfo.Id.Equals(TimeZoneInfo.Local.Id));

            base.SelectedItem = item;
        }
    }
}
