/*
 * Event arguments carrying one readonly item. The parameterless constructor stores default(T).
 */
using System;

namespace Ixdalin.Vms.Server.LogBook.Commons
{
    public class GenericEventArgs<T> : EventArgs
    {
        public readonly T Item;


        public GenericEventArgs()
            : this(default(T))
        {
        }

        public GenericEventArgs(T item)
        {
            Item = item;
        }
    }
}
