/*
 * Shows and edits a list of auxiliary commands in an Infragistics grid bound to a data source with
 * Nr, Name and Code columns. SetAuxCommands fills 99 numbered rows and writes each model command's
 * name and code into the row matching its number. SelectedItem and ItemCollection read rows back
 * as new AuxCommand objects, and the SelectedItem setter writes into the active row. Any cell edit
 * raises CellUpdatedEvent, and a context menu blanks the Name and Code of the selected rows.
 */
namespace Ixdalin.Vms.Config.RecordingSettings.AllegiantUserControls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Controls.Toolkit;
    using Ixdalin.HostApplication.Api;
    using global::Ixdalin.Vms.Config.RecordingSettings;
    using global::Infragistics.Win;
    using global::Infragistics.Win.UltraWinDataSource;
    using global::Infragistics.Win.UltraWinGrid;
    using ObjectRepository.Packages.Vms;
    using Appearance = global::Infragistics.Win.Appearance;

    /// <summary>
    ///     AuxCommandsControl
    /// </summary>
    public class AllegiantAuxCommandsControl : UserControl, IAuxCommandsControl
    {
        /// <summary>
        /// These keys name both the grid columns and the data source columns built in
        /// InitializeComponent, so all uses must match.
        /// </summary>
        private const string NR = "Nr";
        private const string NAME = "Name";
        private const string CODE = "Code";
        private UltraGrid auxCommandsGrid;
        private UltraDataSource auxCommandsDataSource;
        private Container components = null;

        /// <summary>
        ///     Initializes a new instance of the <see cref="AllegiantAuxCommandsControl" /> class.
        /// </summary>
        public AllegiantAuxCommandsControl()
        {
            // Must run first: it creates the grid and data source that the following lines use.
            this.InitializeComponent();
            GridHelper.Init(this.auxCommandsGrid);
            // Lets the owner react to edits without handling grid events itself.
            this.auxCommandsGrid.AfterCellUpdate += this.AuxCommandsGridAfterCellUpdate;
            var cm = new ContextMenu();
            cm.MenuItems.Add(new MenuItem(Resources.ClearCommand, this.ClearSelectedGridRows));
            this.auxCommandsGrid.ContextMenu = cm;
        }

        /// <summary>
        ///     The cell updated event.
        /// </summary>
        public event EventHandler CellUpdatedEvent;

        /// <summary>
        ///     Gets or sets the selected item.
        /// </summary>
        public IAuxCommand SelectedItem
        {
            // Returns a fresh snapshot of the active row, or null when no row is active.
            get
            {
                if (this.auxCommandsGrid.ActiveRow != null)
                {
                    return this.CreateAuxCommand(this.auxCommandsGrid.ActiveRow);
                }

                return null;
            }

            // Writes only Name and Code into the bound row so the grid shows them; Nr stays as it
            // is, and the value is ignored when no row is active.
            set
            {
                if (this.auxCommandsGrid.ActiveRow != null)
                {
                    var ultraDataRow = this.auxCommandsGrid.ActiveRow.ListObject as UltraDataRow;
                    ultraDataRow[NAME] = value.Name;
                    ultraDataRow[CODE] = value.Code;
                }
            }
        }

        /// <summary>
        ///     Gets the item collection.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IAuxCommand> ItemCollection
        {
            get
            {
                // Select is lazy, so each enumeration builds new AuxCommand objects from the rows
                // as they are at that moment.
                return this.auxCommandsGrid.Rows.Select(this.CreateAuxCommand);
            }
        }

        /// <summary>
        ///     Sets the aux commands.
        /// </summary>
        /// <param name="dataModel">The data model.</param>
        public void SetAuxCommands(AuxCommandListModel dataModel)
        {
            // Creates rows whose Nr runs from 1 to 99, so Rows index = Nr - 1; this assumes the
            // source starts empty.
            for (int i = 1; i < 100; i++)
            {
                var row = this.auxCommandsDataSource.Rows.Add(false);
                row[NR] = i;
            }

            // A command's Number must lie in 1 to 99. For example, Number 5 writes row index 4,
            // whose Nr is 5.
            foreach (IAuxCommand auxCommand in dataModel.AuxCommands)
            {
                // An empty name or code leaves that cell unchanged.
                if (auxCommand.Name != string.Empty)
                {
                    this.auxCommandsDataSource.Rows[auxCommand.Number - 1][NAME] = auxCommand.Name;
                }

                if (auxCommand.Code != string.Empty)
                {
                    this.auxCommandsDataSource.Rows[auxCommand.Number - 1][CODE] = auxCommand.Code;
                }
            }
        }

        /// <summary>
        ///     Aux command grid does not support end edit mode.
        /// </summary>
        public void EndEditing()
        {
            // Callers of the IAuxCommandsControl interface must not call this on this control,
            // because it throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Aux command grid does not support enter edit mode.
        /// </summary>
        public void EnterEditMode()
        {
            throw new NotSupportedException();
        }

        private IAuxCommand CreateAuxCommand(UltraGridRow row)
        {
            // Convert.ToString turns DBNull into an empty string, so rows never filled read back
            // with empty Name and Code. Nr, stored as uint, is converted to int.
            return new AuxCommand
            {
                Code = Convert.ToString(row.Cells[CODE].Value),
                Name = Convert.ToString(row.Cells[NAME].Value),
                Number = Convert.ToInt32(row.Cells[NR].Value)
            };
        }

        /// <summary>
        /// Changes the appearance.
        /// </summary>
        /// <param name="appearance">The appearance.</param>
        public void ChangeAppearance(global::Ixdalin.HostApplication.Api.Appearance appearance)
        {
            // Styling is delegated to GridHelper, which also did the setup in the constructor.
            GridHelper.SetAppearance(this.auxCommandsGrid, appearance);
        }

        /// <summary>
        ///     Clean up the resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned here, so this branch runs only if something else sets
            // it.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The aux commands grid after cell update.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void AuxCommandsGridAfterCellUpdate(object sender, CellEventArgs e)
        {
            // The event carries no cell or row details, so listeners must re-read SelectedItem or
            // ItemCollection.
            this.CellUpdatedEvent?.Invoke(this, EventArgs.Empty);
        }

        private void ClearSelectedGridRows(object sender, EventArgs e)
        {
            foreach (var gridRow in this.auxCommandsGrid.Selected.Rows)
            {
                // Only cells that hold text are written. Empty and DBNull cells are left alone.
                if (gridRow.Cells[NAME].Value != DBNull.Value && gridRow.Cells[NAME].Value as string != string.Empty)
                {
                    gridRow.Cells[NAME].Value = string.Empty;
                }

                if (gridRow.Cells[CODE].Value != DBNull.Value && gridRow.Cells[CODE].Value as string != string.Empty)
                {
                    gridRow.Cells[CODE].Value = string.Empty;
                }
            }
        }

        /// <summary>
        /// Builds the three grid columns with Nr read-only, binds the grid to the data source, and
        /// types the Nr data column as uint.
        /// </summary>
        private void InitializeComponent()
        {
            var appearance = new Appearance();
            var ultraGridColumn = new UltraGridColumn(NR);
            var ultraGridColumn1 = new UltraGridColumn(NAME);
            var ultraGridColumn2 = new UltraGridColumn(CODE, -1, null, 0, SortIndicator.Ascending, false);
            var ultraGridBand = new UltraGridBand("Band 0", -1);
            var appearance1 = new Appearance();
            var appearance2 = new Appearance();
            var appearance3 = new Appearance();
            var appearance4 = new Appearance();
            var appearance5 = new Appearance();
            var appearance6 = new Appearance();
            var appearance7 = new Appearance();
            var appearance8 = new Appearance();
            var appearance9 = new Appearance();
            var appearance10 = new Appearance();
            var appearance11 = new Appearance();
            var ultraDataColumn = new UltraDataColumn(NR);
            var ultraDataColumn1 = new UltraDataColumn(NAME);
            var ultraDataColumn2 = new UltraDataColumn(CODE);
            this.auxCommandsGrid = new UltraGrid();
            this.auxCommandsDataSource = new UltraDataSource();
            ((ISupportInitialize)this.auxCommandsGrid).BeginInit();
            ((ISupportInitialize)this.auxCommandsDataSource).BeginInit();
            this.SuspendLayout();
            this.auxCommandsGrid.DataSource = this.auxCommandsDataSource;
            appearance.BackColor = SystemColors.Window;
            appearance.BorderColor = SystemColors.InactiveCaption;
            this.auxCommandsGrid.DisplayLayout.Appearance = appearance;
            ultraGridColumn.CellActivation = Activation.NoEdit;
            ultraGridColumn.Header.VisiblePosition = 0;
            ultraGridColumn.Width = 31;
            ultraGridColumn1.Header.VisiblePosition = 1;
            ultraGridColumn1.Width = 123;
            ultraGridColumn2.Header.VisiblePosition = 2;
            ultraGridColumn2.Width = 172;
            ultraGridBand.Columns.AddRange(
                new object[]
                    {
                        ultraGridColumn, ultraGridColumn1, ultraGridColumn2
                    });
            this.auxCommandsGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand);
            this.auxCommandsGrid.DisplayLayout.BorderStyle = UIElementBorderStyle.Solid;
            this.auxCommandsGrid.DisplayLayout.CaptionVisible = DefaultableBoolean.False;
            appearance1.BackColor = SystemColors.ActiveBorder;
            appearance1.BackColor2 = SystemColors.ControlDark;
            appearance1.BackGradientStyle = GradientStyle.Vertical;
            appearance1.BorderColor = SystemColors.Window;
            this.auxCommandsGrid.DisplayLayout.GroupByBox.Appearance = appearance1;
            appearance2.ForeColor = SystemColors.GrayText;
            this.auxCommandsGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance2;
            this.auxCommandsGrid.DisplayLayout.GroupByBox.BorderStyle = UIElementBorderStyle.Solid;
            this.auxCommandsGrid.DisplayLayout.GroupByBox.Hidden = true;
            appearance3.BackColor = SystemColors.ControlLightLight;
            appearance3.BackColor2 = SystemColors.Control;
            appearance3.BackGradientStyle = GradientStyle.ForwardDiagonal;
            appearance3.ForeColor = SystemColors.GrayText;
            this.auxCommandsGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance3;
            this.auxCommandsGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.auxCommandsGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance4.BackColor = SystemColors.Window;
            appearance4.ForeColor = SystemColors.ControlText;
            this.auxCommandsGrid.DisplayLayout.Override.ActiveCellAppearance = appearance4;
            appearance5.BackColor = SystemColors.Highlight;
            appearance5.ForeColor = SystemColors.HighlightText;
            this.auxCommandsGrid.DisplayLayout.Override.ActiveRowAppearance = appearance5;
            this.auxCommandsGrid.DisplayLayout.Override.BorderStyleCell = UIElementBorderStyle.Dotted;
            this.auxCommandsGrid.DisplayLayout.Override.BorderStyleRow = UIElementBorderStyle.Dotted;
            appearance6.BackColor = SystemColors.Window;
            this.auxCommandsGrid.DisplayLayout.Override.CardAreaAppearance = appearance6;
            appearance7.BorderColor = Color.Silver;
            appearance7.TextTrimming = TextTrimming.EllipsisCharacter;
            this.auxCommandsGrid.DisplayLayout.Override.CellAppearance = appearance7;
            this.auxCommandsGrid.DisplayLayout.Override.CellClickAction = CellClickAction.EditAndSelectText;
            this.auxCommandsGrid.DisplayLayout.Override.CellPadding = 0;
            appearance8.BackColor = SystemColors.Control;
            appearance8.BackColor2 = SystemColors.ControlDark;
            appearance8.BackGradientAlignment = GradientAlignment.Element;
            appearance8.BackGradientStyle = GradientStyle.ForwardDiagonal;
            appearance8.BorderColor = SystemColors.Window;
            this.auxCommandsGrid.DisplayLayout.Override.GroupByRowAppearance = appearance8;
            appearance9.TextHAlign = HAlign.Left;
            this.auxCommandsGrid.DisplayLayout.Override.HeaderAppearance = appearance9;
            this.auxCommandsGrid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
            this.auxCommandsGrid.DisplayLayout.Override.HeaderStyle = HeaderStyle.WindowsXPCommand;
            appearance10.BackColor = SystemColors.Window;
            appearance10.BorderColor = Color.Silver;
            this.auxCommandsGrid.DisplayLayout.Override.RowAppearance = appearance10;
            this.auxCommandsGrid.DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
            appearance11.BackColor = SystemColors.ControlLight;
            this.auxCommandsGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance11;
            this.auxCommandsGrid.DisplayLayout.ScrollBounds = ScrollBounds.ScrollToFill;
            this.auxCommandsGrid.DisplayLayout.ScrollStyle = ScrollStyle.Immediate;
            this.auxCommandsGrid.Dock = DockStyle.Fill;
            this.auxCommandsGrid.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.auxCommandsGrid.Location = new Point(0, 0);
            this.auxCommandsGrid.Name = "auxCommandsGrid";
            this.auxCommandsGrid.Size = new Size(328, 272);
            this.auxCommandsGrid.TabIndex = 0;
            this.auxCommandsGrid.Text = "ultraGrid1";
            ultraDataColumn.DataType = typeof(uint);
            this.auxCommandsDataSource.Band.Columns.AddRange(new object[] { ultraDataColumn, ultraDataColumn1, ultraDataColumn2 });
            this.Controls.Add(this.auxCommandsGrid);
            this.Name = "AllegiantAuxCommandsControl";
            this.Size = new Size(328, 272);
            ((ISupportInitialize)this.auxCommandsGrid).EndInit();
            ((ISupportInitialize)this.auxCommandsDataSource).EndInit();
            this.ResumeLayout(false);
        }
    }
}
