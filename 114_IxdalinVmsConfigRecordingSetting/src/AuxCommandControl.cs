/*
 * Shows a fixed-length list of numbered aux commands in a grid, one row per position from 1 to the
 * model's maximum, and lets the user edit each row's name and code. SetAuxCommands must run first:
 * it stores the model, builds the rows and attaches the spinner handler, so changes to the maximum
 * are ignored until then. Changing the maximum trims or extends the rows, filling new ones from
 * AllPossibleAuxCommands. Every edited cell raises CellUpdatedEvent, and a cell cleared to blank
 * gets the row's name and code back from that same list.
 */
using Ixdalin.Vms.Shared.Dome.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;

namespace Ixdalin.Vms.Config.RecordingSettings
{
    public partial class AuxCommandControl : UserControl, IAuxCommandsControl
    {
        private const string ColNr = "ColNr";
        private const string ColName = "ColName";
        private const string ColCode = "ColCode";

        private ObjectRepository.Packages.Vms.AuxCommandListModel model;

        public event EventHandler CellUpdatedEvent;

        /// <summary>
        /// Read builds a fresh command from the active row; write copies only Name and Code into it
        /// and keeps its number. Both do nothing without an active row.
        /// </summary>
        public Cctv.DeviceApi.IAuxCommand SelectedItem
        {
            get
            {
                if(auxCommandsGrid.ActiveRow != null) {
                    return this.CreateAuxCommand(auxCommandsGrid.ActiveRow);
                }
                return null;
            }
            set
            {
                if(auxCommandsGrid.ActiveRow != null) {
                    var dataRow = auxCommandsGrid.ActiveRow.ListObject as Infragistics.Win.UltraWinDataSource.UltraDataRow;
                    dataRow[ColName] = value.Name;
                    dataRow[ColCode] = value.Code;
                }
            }
        }

        public IEnumerable<Cctv.DeviceApi.IAuxCommand> ItemCollection
        {
            get
            {
                // Select is lazy, so each enumeration reads the rows as they are at that moment,
                // in grid order.
                return this.auxCommandsGrid.Rows.Select(this.CreateAuxCommand);
            }
        }

        public AuxCommandControl()
        {
            this.InitializeComponent();

            Ixdalin.Controls.Toolkit.GridHelper.Init(this.auxCommandsGrid);
            Ixdalin.Controls.Toolkit.GridHelper.GetCol(this.auxCommandsGrid, ColNr).SortIndicator = SortIndicator.Ascending;
            this.auxCommandsGrid.AfterCellUpdate += this.AuxCommandsGridAfterCellUpdate;
        }

        public void SetAuxCommands(ObjectRepository.Packages.Vms.AuxCommandListModel dataModel)
        {
            // Setting the spinner value below would otherwise run OnMaxAuxCommandsChanged,
            // possibly before the model is stored.
            this.RegisterEventHandler(false);

            this.model = dataModel;
            this.maxAuxCommands.Value = dataModel.MaxAuxCommands;

            // Alle AuxCommands im Modell
            for(int pos = 1; pos <= this.model.MaxAuxCommands; pos++) {
                // Rows are created in order, so row index equals position number minus one, which
                // the loop below relies on.
                var dataRow = this.auxCommandsDataSource.Rows.Add(false);
                dataRow[ColNr] = pos;
            }
            // rel. Datenbestand
            foreach(var ac in dataModel.AuxCommands) {
                // Name
                if(ac.Name != string.Empty)
                    this.auxCommandsDataSource.Rows[ac.Number - 1][ColName] = ac.Name;
                // Commando
                if(ac.Code != string.Empty)
                    this.auxCommandsDataSource.Rows[ac.Number - 1][ColCode] = ac.Code;
            }
            this.RegisterEventHandler(true);
        }

        private void AuxCommandsGridAfterCellUpdate(object sender, CellEventArgs e)
        {
            var handler = this.CellUpdatedEvent;
            if(handler != null) {
                handler(this, EventArgs.Empty);
            }
            // OnMaxAuxCommandsChanged passes null here, so that call only raises the event.
            if(e != null && e.Cell != null) {
                // A value that is not a string reads as null and counts as blank.
                string cellText = e.Cell.Value as string;
                if(string.IsNullOrWhiteSpace(cellText)) {
                    var currentRow = e.Cell.Row;
                    int posnr = Convert.ToInt32(currentRow.Cells[ColNr].Value);
                    // SingleOrDefault throws if more than one entry has this number.
                    var ac = this.model.AllPossibleAuxCommands.SingleOrDefault(item => item.Number == posnr);
                    if(ac != null) {
                        currentRow.Cells[ColName].Value = ac.Name;
                        currentRow.Cells[ColCode].Value = ac.Code;
                    }
                }
            }
            return;
        }

        public void EnterEditMode()
        {
            if(auxCommandsGrid.ActiveRow == null) {
                return;
            }
            // Edit Name
            var cell = auxCommandsGrid.ActiveRow.Cells[ColName];
            cell.Selected = true;
            this.auxCommandsGrid.ActiveCell = cell;
            if(this.auxCommandsGrid.ActiveCell.CanEnterEditMode) {
                auxCommandsGrid.PerformAction(UltraGridAction.EnterEditMode);
            }
        }

        /// <summary>
        /// Number comes from ColNr; name and code are copied as text.
        /// </summary>
        private Cctv.DeviceApi.IAuxCommand CreateAuxCommand(UltraGridRow row)
        {
            // An empty name or code cell is read as an empty string.
            var auxCommand = new Cctv.DeviceApi.AuxCommand() {
                Code = Convert.ToString(row.Cells[ColCode].Value),
                Name = Convert.ToString(row.Cells[ColName].Value),
                Number = Convert.ToInt32(row.Cells[ColNr].Value),
            };
            return auxCommand;
        }        

        public void EndEditing()
        {
            Ixdalin.Controls.Toolkit.GridHelper.EndEditing(this.auxCommandsGrid);
        }

        public void ChangeAppearance(Ixdalin.HostApplication.Api.Appearance appearance)
        {
            Ixdalin.Controls.Toolkit.GridHelper.SetAppearance(this.auxCommandsGrid, appearance);
        }

        private void OnMaxAuxCommandsChanged(object sender, EventArgs e)
        {
            // Detached while rows change and reattached at the end, so the handler does not run
            // again mid-update.
            this.RegisterEventHandler(false);
            this.model.MaxAuxCommands = (int)this.maxAuxCommands.Value;

            var overhang = new List<Infragistics.Win.UltraWinDataSource.UltraDataRow>();
            int lastMaxPosNumber = 0;
            // Overhanging rows are collected first and removed afterwards, because the collection
            // cannot change while it is enumerated. lastMaxPosNumber ends as the highest number
            // before removal.
            foreach(Infragistics.Win.UltraWinDataSource.UltraDataRow dataRow in this.auxCommandsDataSource.Rows) {
                int posnr = (int)dataRow[ColNr];
                if(posnr > this.model.MaxAuxCommands)
                    overhang.Add(dataRow);
                if(posnr > lastMaxPosNumber)
                    lastMaxPosNumber = posnr;
            }

            // zu viele Rows entfernen
            foreach(var overhangRow in overhang) {
                this.auxCommandsDataSource.Rows.Remove(overhangRow);
            }

            // ggf. neue anhaengen
            for(int rowNumber = lastMaxPosNumber + 1; rowNumber <= this.model.MaxAuxCommands; rowNumber++) {
                // First throws if AllPossibleAuxCommands has no entry for this number.
                var auxC = this.model.AllPossibleAuxCommands.Where(item => item.Number == rowNumber).First();
                var dataRow = this.auxCommandsDataSource.Rows.Add(false);
                dataRow[ColNr] = rowNumber;
                dataRow[ColName] = auxC.Name;
                dataRow[ColCode] = auxC.Code;
            }

            this.RegisterEventHandler(true);

            // Raises CellUpdatedEvent once for the whole change.
            AuxCommandsGridAfterCellUpdate(this, null);
        }

        private void RegisterEventHandler(bool register)
        {
            if(register) {
                this.maxAuxCommands.ValueChanged += this.OnMaxAuxCommandsChanged;
            }
            else {
                this.maxAuxCommands.ValueChanged -= this.OnMaxAuxCommandsChanged;
            }
        }
    }
}
