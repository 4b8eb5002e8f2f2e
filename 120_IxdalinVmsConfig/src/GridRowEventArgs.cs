/*
 * Carries one UltraDataRow as event data, set once in the constructor and exposed read-only
 * through Row.
 */
namespace Ixdalin.Vms.Config {
using System;

using Infragistics.Win.UltraWinDataSource;


    internal class GridRowEventArgs : EventArgs  {    
        private readonly UltraDataRow row;

        public GridRowEventArgs(UltraDataRow row) {
            this.row = row;
        }    

        public UltraDataRow Row {
            get {
                return this.row;
            }
        }    
    }
}
