/*
 * Adds an unload entry to a cameo's context menu when a sequence is bound to that cameo. Menu
 * stores the sequence it found, and OnUnload later unloads that stored sequence instead of looking
 * it up again.
 */
using System;
using System.Windows.Forms;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using Ixdalin.Vms.Shared.Sequences;

namespace Ixdalin.Vms.Client.OpClient.CameoSequences.Controller
{
    class UnloadSequenceMenuProvider : IContextMenuProvider
    {
        private readonly ICameoSequenceDiscoveryService sequDiscovery;
        /// <summary>
        /// Overwritten each time Menu finds a sequence, so it holds the most recent one found.
        /// </summary>
        private ISequence currentSequence;

        /// <summary>
        /// Private, so instances cannot be created with new from outside this class.
        /// </summary>
        private UnloadSequenceMenuProvider(ICameoSequenceDiscoveryService sequDiscovery)
        {
            this.sequDiscovery = sequDiscovery;
        }

        public Menu Menu(IContext context)
        {
            // Only cameo controls qualify; any other control in the context yields no menu.
            ICameo cameo = context.Control as ICameo;
            if (cameo == null)
            {
                return null;
            }
            ISequence sequence = sequDiscovery.Find(cameo);
            if (sequence == null)
            {
                return null;
            }
            CurrentSequence = sequence;
            ContextMenu contextMenu = new ContextMenu();

            MenuItem menuItem = contextMenu.MenuItems.Add(Resources.UnloadSequence, OnUnload);
            menuItem.MergeOrder = -3;
            return contextMenu;
        }

        private void OnUnload(object sender, EventArgs e)
        {
            CurrentSequence.Unload();
        }

        protected ISequence CurrentSequence
        {
            get { return currentSequence; }
            set { currentSequence = value; }
        }
    }
}
