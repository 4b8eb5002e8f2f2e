using System;
using System.Collections.Generic;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// This is called for each visible column during InitializeLayout, and it runs before that
    /// column's own configure callback.
    /// </summary>
    public delegate void InitializeColumnHandler(UltraGrid grid, UltraGridColumn column);

    /// <summary>
    /// Provides helper methods to configure ultra grid columns.
    /// </summary>
    public class UltraGridColumnHelper
    {
        private readonly UltraGrid grid;

        /// <summary>
        /// Gets or sets the default cell activation that is applied when the column is initialized and not explicitly configured otherwise.
        /// The default is "UltraGridColumnHelper.CellActivation.Activation.AllowEdit"
        /// </summary>
        /// <value>The default cell activation.</value>
        public Activation DefaultCellActivation { get; set; }

        /// <summary>
        /// Occurs when a column is initialized and not hidden.
        /// </summary>
        public event InitializeColumnHandler InitializeColumn;

        /// <summary>
        /// Initializes a new instance of the <see cref="UltraGridColumnHelper"/> class.
        /// </summary>
        /// <param name="grid">The grid.</param>
        public UltraGridColumnHelper(UltraGrid grid)
        {
            this.grid = grid;
            // Columns are hidden or configured only when the grid raises InitializeLayout. Columns
            // added after that stay unconfigured until the layout is initialized again.
            this.grid.InitializeLayout += OnInitializeLayout;

            DefaultCellActivation = Activation.AllowEdit;
        }

        /// <summary>
        /// Gets the keys to the columns that have been added via  <see cref="AddColumn"/> so far.
        /// </summary>
        public IEnumerable<string> ColumnKeys
        {
            get
            {
                return visibleColumnKeys;
            }
        }

        /// <summary>
        /// Adds a column to an ultra grid and configures it with default values.
        /// </summary>
        /// <param name="key">The column key.</param>
        /// <param name="caption">The column caption.</param>
        /// <param name="width">The column width.</param>
        /// <returns>The newly added column.</returns>
        public UltraGridColumn AddColumn(string key, string caption, int width)
        {
            return AddColumn(key, caption, width, null);
        }

        /// <summary>
        /// Adds a column to an ultra grid and configures it with default values.
        /// </summary>
        /// <param name="key">The column key.</param>
        /// <param name="caption">The column caption.</param>
        /// <param name="width">The column width.</param>
        /// <param name="configureColumn">A callback that is invoked when the column is initialized.</param>
        /// <returns>The newly added column.</returns>
        public UltraGridColumn AddColumn(string key, string caption, int width, Action<UltraGridColumn> configureColumn)
        {
            // The key is recorded before the column is added. Every key recorded here keeps its
            // column visible in OnInitializeLayout.
            visibleColumnKeys.Add(key);
            
            // Columns always go into the first band. Adding a key that already exists is passed on
            // to Columns.Add.
            UltraGridColumn column = grid.DisplayLayout.Bands[0].Columns.Add(key, caption);
            column.CellActivation = DefaultCellActivation;
            column.Width = width;

            if(configureColumn != null)
            {
                // The callback is keyed by the column instance. Dictionary.Add throws if the same
                // column is registered twice.
                configureColumnActions.Add(column, configureColumn);
            }

            return column;
        }

        private readonly List<string> visibleColumnKeys = new List<string>();

        private readonly Dictionary<UltraGridColumn, Action<UltraGridColumn>> configureColumnActions = new Dictionary<UltraGridColumn, Action<UltraGridColumn>>();

        private void OnInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            foreach (UltraGridColumn column in grid.DisplayLayout.Bands[0].Columns)
            {
                // Every band-0 column that was not added through AddColumn is hidden, including
                // columns that come from the data source.
                if (!visibleColumnKeys.Contains(column.Key))
                {
                    column.Hidden = true;
                }
                else
                {
                    if (InitializeColumn != null)
                    {
                        InitializeColumn(grid, column);
                    }

                    Action<UltraGridColumn> configureColumn;
                    if(configureColumnActions.TryGetValue(column, out configureColumn))
                    {
                        configureColumn(column);
                    }
                }
            }
        }
    }
}
