using System.Collections.Generic;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.TrickPlayBar.Api;

namespace Ixdalin.Vms.Client.OpClient.TrickPlayBar
{
    /// <summary>Raised when the bar shows for a cameo (the selected one) whose content changed or was selected.</summary>
    public delegate void ReadyForTrickPlayHandler(ICameoSpace space, ICameo cameo, ICameoContent oldContent);

    /// <summary>
    /// The trick-play bar of the selected cameo: when the selection or the selected cameo's content changes, the
    /// provider set for the cameo before is torn down and ReadyForTrickPlay asks for the cameo's provider anew.
    /// </summary>
    public static class TrickPlayBarMgr
    {
        private static readonly Dictionary<ICameo, TrickPlayProvider> Providers = new Dictionary<ICameo, TrickPlayProvider>();

        public static event ReadyForTrickPlayHandler ReadyForTrickPlay;

        static TrickPlayBarMgr()
        {
            CameoService.SelectedCameoContentChanged += OnSelectedCameoContentChanged;
        }

        /// <summary>The provider the bar controls for the cameo (replacing the one it had), or null.</summary>
        public static void SetTrickPlayProvider(ICameo cameo, TrickPlayProvider provider)
        {
            TrickPlayProvider old;
            if (Providers.TryGetValue(cameo, out old))
            {
                Providers.Remove(cameo);
                old.Detach();
            }
            if (provider != null)
            {
                Providers[cameo] = provider;
                provider.Attach();
            }
        }

        private static void OnSelectedCameoContentChanged(ICameo cameo, ICameoContent oldContent)
        {
            SetTrickPlayProvider(cameo, null);
            var handler = ReadyForTrickPlay;
            if (handler != null)
            {
                handler(CameoService.GetCameoSpace(cameo), cameo, oldContent);
            }
        }
    }
}
