/*
 * Adapts the static CameoService to ISelectedCameoService. The selected cameo is read from the
 * static service on each access. Each selected-content change of the static service is raised
 * again on this instance as a plain EventArgs event.
 */
using System;
using Ixdalin.Cctv.VideoApi.Utility;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command.Environment
{
	internal class SelectedCameoService : ISelectedCameoService

	{
	    #region ISelectedCameoService

		public SelectedCameoService()
		{
			CameoService.SelectedCameoContentChanged += OnSelectedCameoContentChanged;
		}

		ICameo ISelectedCameoService.SelectedCameo
		{
			get { return CameoService.SelectedCameo; }
		}

		private event EventHandler<EventArgs> SelectedCameoContentChanged;
		event EventHandler<EventArgs> ISelectedCameoService.SelectedCameoContentChanged
		{
			add
			{
				SelectedCameoContentChanged += value;
			}
			remove
			{
				SelectedCameoContentChanged -= value;
			}
		}

		#endregion

		#region CameoService methods

		private void OnSelectedCameoContentChanged(ICameo selectedCameo, ICameoContent oldContent)
		{
			// The selected cameo and the old content are dropped here, so subscribers must read
			// SelectedCameo themselves.
			EventRaiser.TryRaiseEvent(SelectedCameoContentChanged, this, EventArgs.Empty);
		}

		#endregion
	}
}
