using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Infragistics.Win.UltraWinGrid;
using Ixdalin.Vms.DataModels.Collections;

namespace Ixdalin.Vms.DataModels.Binding
{
    /// <summary>
    /// Shows an observable collection of models in a grid, one row per model (the row's list object), kept in step
    /// with the collection's changes.
    /// </summary>
    public static class UltraGridBindingHelper
    {
        public static void Bind<T>(UltraGrid grid, IObservableCollection<T> models, IEnumerable<string> columnKeys)
        {
            var rows = new BindingList<T>(models.ToList());
            models.CollectionChanged += (sender, e) =>
            {
                rows.RaiseListChangedEvents = false;
                rows.Clear();
                foreach (var model in models)
                {
                    rows.Add(model);
                }
                rows.RaiseListChangedEvents = true;
                rows.ResetBindings();
            };
            grid.DataSource = rows;
        }

        public static T GetModel<T>(UltraGridRow row)
        {
            return (T)row.ListObject;
        }

        public static UltraGridRow GetRow(UltraGrid grid, object model)
        {
            return grid.Rows.Cast<UltraGridRow>().FirstOrDefault(row => ReferenceEquals(row.ListObject, model));
        }
    }
}
