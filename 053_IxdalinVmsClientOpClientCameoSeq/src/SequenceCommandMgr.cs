/*
 * Attaches a sequence trick play provider to a cameo that becomes ready for trick play while it
 * shows a sequence. After forms are added to the GUI application it subscribes to
 * TrickPlayBarMgr.ReadyForTrickPlay. Each event then looks up the cameo's sequence and installs a
 * new SequenceTrickPlayBarProvider for it.
 */
using System;
using System.Windows.Forms;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.TrickPlayBar;
using Ixdalin.Vms.Client.OpClient.TrickPlayBar.Api;
using Ixdalin.Vms.Shared.Sequences;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;

namespace Ixdalin.Vms.Client.OpClient.CameoSequences.Controller
{
    class SequenceCommandMgr
    {
        /// <summary>
        /// Static, so all instances share it; it is fetched from the service provider the first
        /// time ReadyForTrickPlay runs.
        /// </summary>
        private static ICameoSequenceDiscoveryService sequenceDiscoveryService;

        private static void ReadyForTrickPlay(ICameoSpace space, ICameo cameo, ICameoContent oldContent)
        {
            if (cameo == null)
            {
                return;
            }
            if (sequenceDiscoveryService == null)
            {
                sequenceDiscoveryService = ServiceProvider.GetObject<ICameoSequenceDiscoveryService>();
            }
            ISequence sequence = sequenceDiscoveryService.Find(cameo);
            if (sequence == null)
            {
                return;
            }
            SequenceTrickPlayBarProvider provider = new SequenceTrickPlayBarProvider(sequence);
            TrickPlayBarMgr.SetTrickPlayProvider(cameo, provider);
        }


        /// <summary>
        /// Private, so the class cannot be created with new from outside itself.
        /// </summary>
        private SequenceCommandMgr(IGuiApplication application)
        {
            application.FormsAdded += Application_FormsAdded;
        }

        private void Application_FormsAdded(Object sender, EventArgs e)
        {
            TrickPlayBarMgr.ReadyForTrickPlay += ReadyForTrickPlay;
        }
    }
}
