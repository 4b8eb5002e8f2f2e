/*
 * Wraps a sequence of additional data entries for display, keeping only the entries not marked
 * hidden in a list built once at construction.
 */
using System.Collections.Generic;
using Ixdalin.Frontend.Framework.Wpf;
using Ixdalin.Vms.Frontend.OpClient.Wcf;
using System.Linq;
using Ixdalin.Frontend.Framework.Support;
using Ixdalin.HostApplication.Gui;

// ReSharper disable once CheckNamespace
namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoSpace.DataPanels
{
    internal class AlarmTextDataViewModel : ViewModel
    {
        public AlarmTextDataViewModel(IEnumerable<AdditionalDataEntry> dataEntries)
        {
            Ixdalin.Infrastructure.ArgumentGuard.ArgumentGuard.VerifyNullObject(dataEntries, nameof(dataEntries));

            // ToList runs the filter once, so later changes to the source sequence are not seen
            // here; an empty or all-hidden input gives an empty list.
            DataEntries = dataEntries.Where(e => !e.IsHidden).ToList();
        }

        public List<AdditionalDataEntry> DataEntries { get; }
    }
}
