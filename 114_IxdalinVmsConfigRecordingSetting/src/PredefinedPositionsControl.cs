/*
 * A WinForms user control that edits a list of numbered, named positions in a grid with two
 * columns, ColNr and ColName, bound to an UltraDataSource, with a spin box that sets how many
 * positions exist. SetPredefinedPositions stores the model and builds one row per number from 1 to
 * the model's maximum. The spin box's Leave handler and the grid's cell-update handler both read
 * that model, so it must be set first. Changing the maximum trims or extends the rows, and a blank
 * name is refilled from AllPossiblePredefinedPositions. Reads through SelectedItem and
 * ItemCollection build fresh position objects from the current grid rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.Api;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using log4net;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Vms;
using Appearance = Ixdalin.HostApplication.Api.Appearance;

namespace Ixdalin.Vms.Config.RecordingSettings
{
    public class PredefinedPositionsControl : UserControl, IPredefinedPositionsControl
    {
        public PredefinedPositionsControl()
        {
            InitializeComponent();
            logger = LogManager.GetLogger(GetType());
            GridHelper.Init(prePosGrid);

            // Rows are shown ordered by position number, so row order in the grid follows ColNr.
            GridHelper.GetCol(prePosGrid, ColNr).SortIndicator = SortIndicator.Ascending;
            prePosGrid.AfterCellUpdate += PrePosGridAfterCellUpdate;
            
            //Workaround: cannot enter the last value in the spin control otherwise
            this.maxPredefinedPos.KeyDown += this.MaxPredefinedPosOnKeyDown;
            // The row rebuild runs once, when focus leaves the spin box, not on every value step.
            this.maxPredefinedPos.Leave += this.OnMaxPredefinedPositionsChanged;


        }

        public void SetPredefinedPositions(PredefinedPositionListModel dataModel)
        {
            model = dataModel;
            this.maxPredefinedPos.Value = this.model.MaxPredefinedPositions;

            for (int rowNumber = 1; rowNumber <= this.model.MaxPredefinedPositions; rowNumber++)
            {
                UltraDataRow row = ultraDataSourcePrePos.Rows.Add(false);
                row[ColNr] = rowNumber;
            }

            foreach (var predefinedPosition in this.model.PredefinedPositions)
            {
                // Positions with an empty name are skipped, leaving that row's name cell unset.
                if (predefinedPosition.PosName != string.Empty)
                {
                    ultraDataSourcePrePos.Rows[predefinedPosition.PosNr - 1][ColName] = predefinedPosition.PosName;
                }
            }
        }

        public void EndEditing()
        {
            GridHelper.EndEditing(prePosGrid);
        }

        /// <summary>
        /// Reads ActiveRow directly, so a row must be active before this is called.
        /// </summary>
        public void EnterEditMode()
        {
            // Select & switch to edit mode if possible
            UltraGridCell currentActiveCell = prePosGrid.ActiveRow.Cells[ColName];
            currentActiveCell.Selected = true;
            prePosGrid.ActiveCell = currentActiveCell;

            // Enter edit mode if the cell can enter that mode
            if (prePosGrid.ActiveCell.CanEnterEditMode)
            {
                prePosGrid.PerformAction(UltraGridAction.EnterEditMode);
            }
        }


        /// <summary>
        /// The returned object is a detached copy of the row's number and name text. Changing it
        /// does not write back to the grid.
        /// </summary>
        private IPredefinedPosition CreatePredefinedPosition(UltraGridRow row)
        {
            var predefinedPos = new PredefinedPosition
            {
                PosNr = Convert.ToInt32(row.Cells[ColNr].Value),
                PosName = row.Cells[ColName].Value.ToString()
            };

            return predefinedPos;
        }


        public Ixdalin.Cctv.DeviceApi.IPredefinedPosition SelectedItem
        {
            get
            {
                if (this.prePosGrid.ActiveRow != null)
                {
                    var activeRow = this.prePosGrid.ActiveRow;
                    var predefinedPosition= CreatePredefinedPosition(activeRow);
                    return  predefinedPosition;
                }
                return null;
            }
            // Only the name is copied into the active row's data row. The PosNr of the value is
            // ignored. With no active row, nothing happens.
            set
            {
                if (prePosGrid.ActiveRow != null)
                {
                    UltraDataRow row = prePosGrid.ActiveRow.ListObject as UltraDataRow;
                    row[ColName] = value.PosName;
                }

            }
        }

        public IEnumerable<IPredefinedPosition> ItemCollection
        {
            get
            {
               // The projection is lazy, so each enumeration builds new objects from the grid rows
               // as they are at that moment.
               return this.prePosGrid.Rows.Select(x=> CreatePredefinedPosition(x));
            }
        }

        public event EventHandler CellUpdatedEvent;

        /// <summary>
        /// Also called with null arguments from OnMaxPredefinedPositionsChanged, only to raise
        /// CellUpdatedEvent. The null check then skips the name restore.
        /// </summary>
        private void PrePosGridAfterCellUpdate(object sender, CellEventArgs e)
        {
            CellUpdatedEvent?.Invoke(this, EventArgs.Empty);

            if (e != null && e.Cell != null && string.IsNullOrWhiteSpace(e.Cell.Value as string))
            {
                var activeRow = e.Cell.Row;
                int posnr = Convert.ToInt32(activeRow.Cells[ColNr].Value);
                // A blank or whitespace name is replaced by the name for the same number in
                // AllPossiblePredefinedPositions. With no such entry, the cell stays blank.
                // SingleOrDefault throws if two entries share the number.
                IPredefinedPosition originalName = this.model.AllPossiblePredefinedPositions.SingleOrDefault(item => item.PosNr == posnr);

                if(originalName!=null)
                activeRow.Cells[ColName].Value = originalName.PosName;
            }
        }

        #region Change Appearance

        /// <summary>
        /// Change the display appearance of this control
        /// </summary>
        /// <param name="appearance">The appearance to be shown</param>
        public void ChangeAppearance(Appearance appearance)
        {
            // Only the grid's appearance changes. The spin box and label keep theirs.
            GridHelper.SetAppearance(prePosGrid, appearance);
        }
        #endregion
        #region Private members

        /// <summary>
        /// Return is swallowed and focus moves to the parent. That raises Leave on the spin box, so
        /// the typed value is applied.
        /// </summary>
        private void MaxPredefinedPosOnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                this.Parent.Focus();
            }
        }

        /// <summary>
        /// Example: lowering the maximum from 5 to 3 removes rows 4 and 5, and because
        /// currentHighest is 5 the add loop does not run. Raising it from 3 to 5 adds rows 4 and 5,
        /// named from AllPossiblePredefinedPositions.
        /// </summary>
        private void OnMaxPredefinedPositionsChanged(object sender, EventArgs e)
        {
            this.model.MaxPredefinedPositions = (int)maxPredefinedPos.Value;

            var rowsToRemove = new List<UltraDataRow>();
            
            var currentHighest = 0;

            foreach (UltraDataRow row in ultraDataSourcePrePos.Rows)
            {
                var rowNumber = (int) row[ColNr];
                if (rowNumber > this.model.MaxPredefinedPositions)
                {
                    rowsToRemove.Add(row);
                }

                if (rowNumber > currentHighest)
                {
                    currentHighest = rowNumber;
                }
            }

            // Removal waits until the scan is done, so the row collection is not changed while it
            // is being enumerated.
            foreach (var row in rowsToRemove)
            {
                ultraDataSourcePrePos.Rows.Remove(row);
            }
            
            for (int rowNumber = currentHighest + 1; rowNumber <= this.model.MaxPredefinedPositions; rowNumber++)
            {
                // First throws if AllPossiblePredefinedPositions has no entry for a new row
                // number.
                IPredefinedPosition possiblePredefinedPosition = this.model.AllPossiblePredefinedPositions.Where(item => item.PosNr == rowNumber).First();
                UltraDataRow row = ultraDataSourcePrePos.Rows.Add(false);
                row[ColNr] = rowNumber;
                row[ColName] = possiblePredefinedPosition.PosName;
            }

            // Notifies listeners that the row set changed.
            this.PrePosGridAfterCellUpdate(this, null);
        }

        private const string ColNr = "ColNr";
        private const string ColName = "ColName";

        private UltraGrid prePosGrid;
        private UltraDataSource ultraDataSourcePrePos;

        // Logger
        private readonly ILog logger;
        /// <summary>
        /// Public, so containing code can reach the spin box. The designer limits it to 0–99. A
        /// value of 0 removes every row.
        /// </summary>
        public NumericUpDown maxPredefinedPos;
        private Label label1;
        private IContainer components;
        private PredefinedPositionListModel model;

        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container owns ultraDataSourcePrePos, so disposing it also releases
            // the data source.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PredefinedPositionsControl));
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ColNr", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ColName");
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ColNr");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ColName");
            this.prePosGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.ultraDataSourcePrePos = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.maxPredefinedPos = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.prePosGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDataSourcePrePos)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.maxPredefinedPos)).BeginInit();
            this.SuspendLayout();
            // 
            // prePosGrid
            // 
            resources.ApplyResources(this.prePosGrid, "prePosGrid");
            this.prePosGrid.DataSource = this.ultraDataSourcePrePos;
            appearance13.BackColor = System.Drawing.SystemColors.Window;
            appearance13.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.prePosGrid.DisplayLayout.Appearance = appearance13;
            this.prePosGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridColumn1.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            resources.ApplyResources(ultraGridColumn1, "ultraGridColumn1");
            resources.ApplyResources(ultraGridColumn1.Header, "ultraGridColumn1.Header");
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.Width = 66;
            ultraGridColumn1.ForceApplyResources = "Header|";
            resources.ApplyResources(ultraGridColumn2.Header, "ultraGridColumn2.Header");
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn2.Width = 260;
            ultraGridColumn2.ForceApplyResources = "Header";
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2});
            resources.ApplyResources(ultraGridBand1, "ultraGridBand1");
            this.prePosGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.prePosGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.prePosGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance8.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance8.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance8.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance8.BorderColor = System.Drawing.SystemColors.Window;
            this.prePosGrid.DisplayLayout.GroupByBox.Appearance = appearance8;
            appearance2.ForeColor = System.Drawing.SystemColors.GrayText;
            this.prePosGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance2;
            this.prePosGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.prePosGrid.DisplayLayout.GroupByBox.Hidden = true;
            this.prePosGrid.DisplayLayout.GroupByBox.Prompt = resources.GetString("prePosGrid.DisplayLayout.GroupByBox.Prompt");
            appearance7.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance7.BackColor2 = System.Drawing.SystemColors.Control;
            appearance7.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance7.ForeColor = System.Drawing.SystemColors.GrayText;
            this.prePosGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance7;
            this.prePosGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.prePosGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this.prePosGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.prePosGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.prePosGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance3.BackColor = System.Drawing.SystemColors.Window;
            this.prePosGrid.DisplayLayout.Override.CardAreaAppearance = appearance3;
            appearance1.BorderColor = System.Drawing.Color.Silver;
            appearance1.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.prePosGrid.DisplayLayout.Override.CellAppearance = appearance1;
            this.prePosGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.prePosGrid.DisplayLayout.Override.CellPadding = 0;
            appearance9.BackColor = System.Drawing.SystemColors.Control;
            appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance9.BorderColor = System.Drawing.SystemColors.Window;
            this.prePosGrid.DisplayLayout.Override.GroupByRowAppearance = appearance9;
            resources.ApplyResources(appearance12, "appearance8");
            this.prePosGrid.DisplayLayout.Override.HeaderAppearance = appearance12;
            this.prePosGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.prePosGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance6.BackColor = System.Drawing.SystemColors.Window;
            appearance6.BorderColor = System.Drawing.Color.Silver;
            this.prePosGrid.DisplayLayout.Override.RowAppearance = appearance6;
            this.prePosGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance11.BackColor = System.Drawing.SystemColors.ControlLight;
            this.prePosGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance11;
            this.prePosGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.prePosGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.prePosGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.prePosGrid.Name = "prePosGrid";
            ultraDataColumn1.DataType = typeof(int);
            ultraDataColumn1.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            this.ultraDataSourcePrePos.Band.Columns.AddRange(new object[] {
            ultraDataColumn1,
            ultraDataColumn2});
            // 
            // maxPredefinedPos
            // 
            resources.ApplyResources(this.maxPredefinedPos, "maxPredefinedPos");
            this.maxPredefinedPos.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.maxPredefinedPos.Name = "maxPredefinedPos";
            this.maxPredefinedPos.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // PredefinedPositionsControl
            // 
            this.Controls.Add(this.label1);
            this.Controls.Add(this.maxPredefinedPos);
            this.Controls.Add(this.prePosGrid);
            this.Name = "PredefinedPositionsControl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.prePosGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDataSourcePrePos)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.maxPredefinedPos)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
