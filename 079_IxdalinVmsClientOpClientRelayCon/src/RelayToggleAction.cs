/*
 * Toggles a relay when performed on a relay data object. Any other object returns false, and a DVR
 * relay marked not controllable beeps and returns false.
 */
using System.Media;

using Ixdalin.Vms.Shared.Infrastructure.Services;

using ObjectRepository.Packages.Dvr;

namespace Ixdalin.Vms.Client.OpClient.RelayController
{
	internal class RelayToggleAction : IAction
	{
		private readonly RelayController _controller;

		private RelayController Controller
		{
			get
			{
				return _controller;
			}
		}

		private RelayToggleAction(RelayController relayController)
		{
                        _controller = relayController;
                }


		public bool PerformAction(object obj)
		{
			var relay = obj as ObjectRepository.Packages.Vms.RelayDataObject;

			if (relay == null)
			{
				return false;
			}

			var dvrRelay = relay as DvrRelayDataObject;
			if (dvrRelay != null && dvrRelay.IsNotControllable)
            {
                SystemSounds.Beep.Play();
				return false;
			}
			
			Controller.ToggleRelay(relay);

			// True only means the toggle was queued, not that the relay switched.
			return true;
		}

	}
}
