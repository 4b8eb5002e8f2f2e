/*
 * Exercises a combo box that holds two kinds of entries. Event entries raise a command when chosen
 * and put the previous selection back. Net entries are reported through NetItemSelected and
 * returned by GetNetEntries.
 */
using System;
using Ixdalin.Controls.EventItemBasedComboBox;
using Xunit;

namespace Ixdalin.Tests.ClientLogin
{
    public class EventItemBasedComboBoxTests
    {
        [Fact]
        public void ChoosingAnEventEntryRunsItsCommandAndRestoresTheSelection()
        {
            var combo = new EventItemBasedComboBox();
            // The returned id is the one the RaiseEvent handler later receives.
            var commandId = combo.InsertEventEntry(0, new EventItemEntry("New address..."));
            combo.Append(new EventItemEntry("server1", "10.0.0.1"));
            combo.Select(new EventItemEntry("10.0.0.1"));
            Guid raised = Guid.Empty;
            EventItemEntry selected = null;
            combo.RaiseEvent += (sender, args) => raised = args.CommandId;
            combo.NetItemSelected += (sender, args) => selected = args.Content;

            combo.SelectedIndex = 0;

            Assert.Equal(commandId, raised);
            // The event entry raises no NetItemSelected, and the earlier net entry is selected
            // again.
            Assert.Null(selected);
            Assert.Equal("10.0.0.1", combo.SelectedItem.AdditionalData);
            // GetNetEntries leaves out the event entry at index 0.
            Assert.Equal(new[] { "10.0.0.1" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(combo.GetNetEntries(), e => e.AdditionalData)));
        }

        [Fact]
        public void ChoosingANetEntryReportsIt()
        {
            var combo = new EventItemBasedComboBox();
            combo.Append(new EventItemEntry("a"));
            combo.Append(new EventItemEntry("b"));
            EventItemEntry selected = null;
            combo.NetItemSelected += (sender, args) => selected = args.Content;

            combo.SelectedIndex = 1;

            // A one-argument entry keeps its text as AdditionalData.
            Assert.Equal("b", selected.AdditionalData);
        }
    }
}
