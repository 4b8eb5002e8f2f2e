/*
 * Connects a grid cell to the password bytes of the server access row behind it. Each call goes
 * from the cell to its bound UltraDataRow, whose Tag holds the ServerAccessModelRow. Writing
 * stores the bytes and then runs the injected callback so the row's shown text is refreshed.
 */
namespace Ixdalin.Vms.Config.UserAccessManagement.ServerAccess
{
    using System;
    using Ixdalin.Controls.Toolkit;
    using Infragistics.Win.UltraWinDataSource;
    using Infragistics.Win.UltraWinGrid;

    internal class PasswordCellDataConverter : ICellDataConverter
    {
        private readonly Action<UltraDataRow> updatePasswordDisplayString;

        internal PasswordCellDataConverter(Action<UltraDataRow> updatePasswordDisplayString)
        {
            this.updatePasswordDisplayString = updatePasswordDisplayString;
        }

        public object GetCellData(UltraGridCell cell)
        {
            var dataRow = (UltraDataRow) cell.Row.ListObject;
            ServerAccessModelRow row = (ServerAccessModelRow)dataRow.Tag;
            return row.Password;
        }

        public void SetCellData(UltraGridCell cell, object data)
        {
            var dataRow = (UltraDataRow) cell.Row.ListObject;
            ServerAccessModelRow row = (ServerAccessModelRow)dataRow.Tag;
            row.Password = (byte[]) data;
            // This runs after the password is stored, so the callback sees the new bytes.
            updatePasswordDisplayString(dataRow);
        }
    }
}
