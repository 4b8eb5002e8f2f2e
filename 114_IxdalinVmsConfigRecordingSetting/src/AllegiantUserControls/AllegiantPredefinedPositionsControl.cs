/*
 * A WinForms user control that shows predefined positions as a two-column grid of number and name,
 * bound to an in-memory data source. SetPredefinedPositions first creates one row per allowed
 * number and then writes in the known names. SelectedItem and ItemCollection read grid rows back
 * out as new PredefinedPosition objects. Edits made in the grid raise CellUpdatedEvent, and a
 * context-menu entry blanks the names of the selected rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.Api;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using ObjectRepository.Packages.Vms;
using Appearance = Ixdalin.HostApplication.Api.Appearance;

namespace Ixdalin.Vms.Config.RecordingSettings.AllegiantUserControls
{
    public class AllegiantPredefinedPositionsControl : UserControl, IPredefinedPositionsControl
    {
        /// <summary>
        /// Column keys shared by the data source and the grid; they must match the column names
        /// created in InitializeComponent.
        /// </summary>
        private const string NR = "Nr";
        private const string NAME = "Name";
        private UltraGrid prePosGrid;
        private UltraDataSource ultraDataSourcePrePos;
        private Container components;
        public event EventHandler CellUpdatedEvent;
        /// <summary>
        /// The getter builds a fresh object from the active row, or returns null when no row is
        /// active; the setter copies only PosName into the active row and does nothing without one.
        /// </summary>
        public IPredefinedPosition SelectedItem
        {
            get
            {
                if (prePosGrid.ActiveRow != null)
                {
                    return CreatePredefinedPosition(prePosGrid.ActiveRow);
                }
                return null;
            }
            set
            {
                if (prePosGrid.ActiveRow != null)
                {
                    // Writing to the bound data row, rather than to the grid cell, updates the
                    // grid through its binding.
                    var row = prePosGrid.ActiveRow.ListObject as UltraDataRow;
                    row[NAME] = value.PosName;
                }
            }
        }
        public IEnumerable<IPredefinedPosition> ItemCollection
        {
            // Lazily converts the current grid rows each time it is enumerated, so every pass
            // yields new objects.
            get { return prePosGrid.Rows.Select(x => CreatePredefinedPosition(x)); }
        }
        public AllegiantPredefinedPositionsControl()
        {
            InitializeComponent();
            GridHelper.Init(prePosGrid);
            prePosGrid.AfterCellUpdate += PrePosGridAfterCellUpdate;
            ContextMenu ctxMenu = new ContextMenu();
            ctxMenu.MenuItems.Add(new MenuItem(Resources.ClearPosition, ClearSelectedGridRows));
            prePosGrid.ContextMenu = ctxMenu;
        }
        public void SetPredefinedPositions(PredefinedPositionListModel dataModel)
        {
            // Creates rows numbered 1 to MaxPredefinedPositions, e.g. a maximum of 5 gives
            // rows 1-5, each at index Nr - 1.
            for (var n = 1; n <= dataModel.MaxPredefinedPositions; n++)
            {
                var row = ultraDataSourcePrePos.Rows.Add(false);
                row[NR] = n;
            }
            // A preset goes to row index PosNr - 1, e.g. PosNr 3 lands in the third row, so PosNr
            // must lie between 1 and MaxPredefinedPositions; rows with no preset keep an unset
            // name.
            foreach (var preset in dataModel.PredefinedPositions)
            {
                if (preset.PosName != string.Empty)
                {
                    ultraDataSourcePrePos.Rows[preset.PosNr - 1][NAME] = preset.PosName;
                }
            }
        }
        public void EndEditing()
        {
            throw new NotSupportedException();
        }
        public void EnterEditMode()
        {
            throw new NotSupportedException();
        }
        public void ChangeAppearance(Appearance appearance)
        {
            GridHelper.SetAppearance(prePosGrid, appearance);
        }
        private IPredefinedPosition CreatePredefinedPosition(UltraGridRow row)
        {
            var preset = new PredefinedPosition();
            preset.PosNr = Convert.ToInt32(row.Cells[NR].Value);
            // An unset name cell holds DBNull, whose ToString gives an empty string.
            preset.PosName = (row.Cells[NAME].Value).ToString();
            return preset;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void PrePosGridAfterCellUpdate(object sender, CellEventArgs e)
        {
            // Fires after any cell commit, including names blanked from the context menu.
            CellUpdatedEvent?.Invoke(this, EventArgs.Empty);
        }
        private void ClearSelectedGridRows(object sender, EventArgs e)
        {
            foreach (UltraGridRow row in prePosGrid.Selected.Rows)
            {
                var cellValue = row.Cells[NAME].Value;
                // Skips cells that are unset or already empty, so only names that actually change
                // are written.
                if (cellValue != DBNull.Value && (row.Cells[NAME].Value as string) != string.Empty)
                {
                    row.Cells[NAME].Value = string.Empty;
                }
            }
        }
        /// <summary>
        /// Designer layout: the Nr column cannot be edited and its data column is typed int, which
        /// CreatePredefinedPosition relies on when converting it.
        /// </summary>
        private void InitializeComponent()
        {
            var appearance1 = new Infragistics.Win.Appearance();
            var ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            var ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Nr");
            var ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Name", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            var appearance = new Infragistics.Win.Appearance();
            var appearance21 = new Infragistics.Win.Appearance();
            var appearance22 = new Infragistics.Win.Appearance();
            var appearance23 = new Infragistics.Win.Appearance();
            var appearance24 = new Infragistics.Win.Appearance();
            var appearance25 = new Infragistics.Win.Appearance();
            var appearance26 = new Infragistics.Win.Appearance();
            var appearance27 = new Infragistics.Win.Appearance();
            var appearance28 = new Infragistics.Win.Appearance();
            var appearance29 = new Infragistics.Win.Appearance();
            var appearance30 = new Infragistics.Win.Appearance();
            var ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Nr");
            var ultraDataColumn2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Name");
            this.prePosGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.ultraDataSourcePrePos = new Infragistics.Win.UltraWinDataSource.UltraDataSource();
            ((ISupportInitialize)(this.prePosGrid)).BeginInit();
            ((ISupportInitialize)(this.ultraDataSourcePrePos)).BeginInit();
            this.SuspendLayout();
            // 
            // prePosGrid
            // 
            this.prePosGrid.DataSource = this.ultraDataSourcePrePos;
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.prePosGrid.DisplayLayout.Appearance = appearance1;
            ultraGridColumn1.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.Width = 35;
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn2.Width = 291;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2});
            this.prePosGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.prePosGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.prePosGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance.BorderColor = System.Drawing.SystemColors.Window;
            this.prePosGrid.DisplayLayout.GroupByBox.Appearance = appearance;
            appearance21.ForeColor = System.Drawing.SystemColors.GrayText;
            this.prePosGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance21;
            this.prePosGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.prePosGrid.DisplayLayout.GroupByBox.Hidden = true;
            appearance22.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance22.BackColor2 = System.Drawing.SystemColors.Control;
            appearance22.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance22.ForeColor = System.Drawing.SystemColors.GrayText;
            this.prePosGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance22;
            this.prePosGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.prePosGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance23.BackColor = System.Drawing.SystemColors.Window;
            appearance23.ForeColor = System.Drawing.SystemColors.ControlText;
            this.prePosGrid.DisplayLayout.Override.ActiveCellAppearance = appearance23;
            appearance24.BackColor = System.Drawing.SystemColors.Highlight;
            appearance24.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.prePosGrid.DisplayLayout.Override.ActiveRowAppearance = appearance24;
            this.prePosGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.prePosGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance25.BackColor = System.Drawing.SystemColors.Window;
            this.prePosGrid.DisplayLayout.Override.CardAreaAppearance = appearance25;
            appearance26.BorderColor = System.Drawing.Color.Silver;
            appearance26.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.prePosGrid.DisplayLayout.Override.CellAppearance = appearance26;
            this.prePosGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.prePosGrid.DisplayLayout.Override.CellPadding = 0;
            appearance27.BackColor = System.Drawing.SystemColors.Control;
            appearance27.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance27.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance27.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance27.BorderColor = System.Drawing.SystemColors.Window;
            this.prePosGrid.DisplayLayout.Override.GroupByRowAppearance = appearance27;
            appearance28.TextHAlign = Infragistics.Win.HAlign.Left;
            this.prePosGrid.DisplayLayout.Override.HeaderAppearance = appearance28;
            this.prePosGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.prePosGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance29.BackColor = System.Drawing.SystemColors.Window;
            appearance29.BorderColor = System.Drawing.Color.Silver;
            this.prePosGrid.DisplayLayout.Override.RowAppearance = appearance29;
            this.prePosGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance30.BackColor = System.Drawing.SystemColors.ControlLight;
            this.prePosGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance30;
            this.prePosGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.prePosGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.prePosGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.prePosGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.prePosGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.prePosGrid.Location = new System.Drawing.Point(0, 0);
            this.prePosGrid.Name = "prePosGrid";
            this.prePosGrid.Size = new System.Drawing.Size(328, 272);
            this.prePosGrid.TabIndex = 0;
            this.prePosGrid.Text = "ultraGrid1";
            ultraDataColumn1.DataType = typeof(int);
            this.ultraDataSourcePrePos.Band.Columns.AddRange(new object[] {
            ultraDataColumn1,
            ultraDataColumn2});
            // 
            // AllegiantPredefinedPositionsControl
            // 
            this.Controls.Add(this.prePosGrid);
            this.Name = "AllegiantPredefinedPositionsControl";
            this.Size = new System.Drawing.Size(328, 272);
            ((ISupportInitialize)(this.prePosGrid)).EndInit();
            ((ISupportInitialize)(this.ultraDataSourcePrePos)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
