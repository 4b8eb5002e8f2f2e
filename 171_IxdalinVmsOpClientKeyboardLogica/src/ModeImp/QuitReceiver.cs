/*
 * Adapts a soft-key mode switcher to IQuitReceiver, so quitting the tree panel switches back to
 * the previous mode. A null switcher is rejected at construction.
 */
using System;
using Ixdalin.Vms.Shared;
using Ixdalin.Vms.Shared.Keyboard;

namespace Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode.ModeImp
{
    internal class QuitReceiver : IQuitReceiver
    {
        private ISoftKeyModeSwitcher imp;

        internal QuitReceiver(ISoftKeyModeSwitcher imp) {
            if (null == imp) {
                throw new ArgumentNullException("imp");
            }
            this.imp = imp; 
        }
        void IQuitReceiver.Quit() {
            imp.SwitchPrev();
        }
    }
}
