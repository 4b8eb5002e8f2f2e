/*
 * Builds the context menu for an intrusion panel door from the door's current state and the user's
 * door permissions. It also checks whether the door's server supports
 * SendCommandToIntrusionPanelDoor. Permissions decide whether an item is added at all, and the
 * support check decides whether an added item is enabled; AddMenuItem applies that split. Each
 * item calls the matching controller door method, which runs the command in a task. Null is
 * returned when no item was added.
 */
using Ixdalin.Controls.Toolkit;
using ObjectRepository.Packages.OtherDevices.IntrusionPanel;
using System;
using System.Windows.Forms;
using Ixdalin.Vms.Client.OpClient.IntrusionPanelController.Resources;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;

namespace Ixdalin.Vms.Client.OpClient.IntrusionPanelController
{
    internal sealed class IntrusionPanelDoorMenuProvider : MenuProviderBase
    {
        #region Private fields

        /// <summary>
        /// Provides the permission flags, door state, version support and the command methods the
        /// items call.
        /// </summary>
        private readonly IntrusionPanelController panelController;

        #endregion

        #region Constructor

        private IntrusionPanelDoorMenuProvider(IntrusionPanelController intrusionPanelController)
        {
            panelController = intrusionPanelController;
        }

        #endregion

        #region Public methods
        
        public override Menu Menu(object tag)
        {
            // A null or non-door tag gets no menu.
            if (!(tag is IntrusionPanelDoorDataObject door))
            {
                return null;
            }

            var menu = new ContextMenu();

            // Computed once per menu build. It is false when the server has no proxy or reports no
            // DeviceControl version, so every item that uses it is shown disabled.
            bool isSendCommandToIntrusionPanelMethodSupported = panelController.IsSendCommandToIntrusionPanelDoorMethodSupported(door);

            bool secureAndUnsecureAllowed = panelController.SecureAndUnsecureDoorsEnabled;
            bool unlockDoorAllowed = panelController.UnlockDoorsEnabled;
            bool cycleDoorAllowed = panelController.CycleDoorsEnabled;

            // The controller falls back to Locked when the state table has no entry or holds no
            // door state. Any state not matched below adds no items, so the menu comes back null.
            IntrusionPanelDoorStateValue currentDoorState = panelController.GetDoorState(door);
            if (currentDoorState == IntrusionPanelDoorStateValue.LockedAndSecured)
            {
                // In the LockedAndSecured state, unsecure, unlock and cycle each appear only with
                // their own permission. They are enabled only when the server supports the door
                // command.
                AddMenuItem(menu, Resources.Resources.DoorUnsecure, () => panelController.DoorUnsecure(door), secureAndUnsecureAllowed, isSendCommandToIntrusionPanelMethodSupported);
                AddMenuItem(menu, Resources.Resources.DoorUnlock, () => panelController.DoorUnlock(door), unlockDoorAllowed, isSendCommandToIntrusionPanelMethodSupported);
                AddMenuItem(menu, Resources.Resources.DoorCycle, () => panelController.DoorCycle(door), cycleDoorAllowed, isSendCommandToIntrusionPanelMethodSupported);
            }
            else if (currentDoorState == IntrusionPanelDoorStateValue.UnlockedAndUnsecured)
            {
                AddMenuItem(menu, Resources.Resources.DoorSecure, () => panelController.DoorSecure(door), secureAndUnsecureAllowed, isSendCommandToIntrusionPanelMethodSupported);
                
                // Passing true as visibility shows Lock without any door permission; only the
                // support check can disable it.
                AddMenuItem(menu, Resources.Resources.DoorLock, () => panelController.DoorLock(door), true, isSendCommandToIntrusionPanelMethodSupported);

                // Cycle is added when permitted but passed false for enabled, so in this state it
                // is always shown greyed out.
                AddMenuItem(menu, Resources.Resources.DoorCycle, () => panelController.DoorCycle(door), cycleDoorAllowed, false);
            }
            else if (currentDoorState == IntrusionPanelDoorStateValue.LockedAndUnsecured)
            {
                AddMenuItem(menu, Resources.Resources.DoorSecure, () => panelController.DoorSecure(door), secureAndUnsecureAllowed, isSendCommandToIntrusionPanelMethodSupported);
                
                // In the LockedAndUnsecured state, Unlock and Cycle appear with their permissions
                // but are always disabled; only Secure can be enabled.
                AddMenuItem(menu, Resources.Resources.DoorUnlock, () => panelController.DoorUnlock(door), unlockDoorAllowed, false);

                AddMenuItem(menu, Resources.Resources.DoorCycle, () => panelController.DoorCycle(door), cycleDoorAllowed, false);



            }
            // Null instead of an empty menu means nothing is shown when no item applies.
            if (menu.MenuItems.Count > 0)
            {
                return menu;
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region Private methods

        private static void AddMenuItem(ContextMenu contextMenu, string itemText, Action itemAction, bool itemVisible, bool itemEnabled)
        {
            // When itemVisible is false the item is never created, as opposed to being shown
            // disabled.
            if (itemVisible)
            {
                var item = MenuProviderBase.CreateMenuItem(itemText, -5, itemAction);
                // itemEnabled only greys out an item that was already added, so it stays visible
                // but cannot be clicked.
                item.Enabled = itemEnabled;
                contextMenu.MenuItems.Add(item);
            }
        }

        #endregion
    }
}
