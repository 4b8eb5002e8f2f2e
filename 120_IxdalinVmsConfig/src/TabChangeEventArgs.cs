/*
 * Immutable event data carrying a string id and an IGridView, both set once by the constructor and
 * exposed read-only.
 */
using System;

namespace Ixdalin.Vms.Config
{
    class TabChangeEventArgs : EventArgs
    {
        readonly string id;
        readonly IGridView gridView;


        /// <summary>
        /// Stores both arguments as given, without null checks.
        /// </summary>
        public TabChangeEventArgs(string id, IGridView gridView)
        {
            this.id = id;
            this.gridView = gridView;
        }


        public string Id
        {
            get { return id; }
        }

        public IGridView GridView
        {
            get { return gridView; }
        }
    }
}
