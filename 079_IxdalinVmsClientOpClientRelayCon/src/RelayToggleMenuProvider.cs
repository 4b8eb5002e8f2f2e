/*
 * Builds a relay's context menu from its cached state. A relay that is On gets one
 * IDS_RELAYOFF_MENU item, and one that is Off gets one IDS_RELAYON_MENU item. A non-relay tag, an
 * ONVIF relay with VsgRelayId 0, or any other state gets no menu. For DVR relays marked not
 * controllable the item is shown but disabled. Clicking it queues the switch through
 * RelayController.
 */
using System.Windows.Forms;

using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;

using ObjectRepository.Packages.Dvr;
using ObjectRepository.Packages.Onvif;

namespace Ixdalin.Vms.Client.OpClient.RelayController
{
	internal sealed class RelayToggleMenuProvider : MenuProviderBase
	{
		private readonly RelayController relayController;

		private RelayToggleMenuProvider(RelayController relayController)
		{
			this.relayController = relayController;
		}

		public override Menu Menu(object tag)
		{
			var relay = tag as ObjectRepository.Packages.Vms.RelayDataObject;

			if (relay == null)
			{
				return null;
			}

			var onvifRelay = relay as OnvifRelayDataObject;
			if (onvifRelay != null)
			{
				if (onvifRelay.VsgRelayId == 0)
				{
					// Relays with id 0 are unconfigured, hide their context-menu.
					return null;
				}
			}

			var contextMenu = new ContextMenu();
			var dvrRelay = relay as DvrRelayDataObject;

			var canRelayBeControlled = dvrRelay == null || !dvrRelay.IsNotControllable;
			// GetRelayState already turns disconnected, reconnecting or unauthorized relays into
			// values other than On or Off, so they reach the null branch.
			var currentRelayState = this.relayController.GetRelayState(relay);

			if (currentRelayState == OnOffStateValue.On)
			{
				var relayOffMenuItem = CreateMenuItem(Resources.IDS_RELAYOFF_MENU, -5, () => this.RelayOff(relay));
				relayOffMenuItem.Enabled = canRelayBeControlled;
				contextMenu.MenuItems.Add(relayOffMenuItem);
			}
			else if (currentRelayState == OnOffStateValue.Off)
			{
				var relayOnMenuItem = CreateMenuItem(Resources.IDS_RELAYON_MENU, -5, () => this.RelayOn(relay));
				relayOnMenuItem.Enabled = canRelayBeControlled;
				contextMenu.MenuItems.Add(relayOnMenuItem);
			}
			else
			{
                                return null;
			}

			return contextMenu;
		}

		private void RelayOn(ObjectRepository.Packages.Vms.RelayDataObject relay)
		{
			this.relayController.TurnRelayOn(relay);
		}

		private void RelayOff(ObjectRepository.Packages.Vms.RelayDataObject relay)
		{
			this.relayController.TurnRelayOff(relay);
		}
	}
}
