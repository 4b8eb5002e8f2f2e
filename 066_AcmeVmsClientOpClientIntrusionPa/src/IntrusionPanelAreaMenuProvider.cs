/*
 * Builds the context menu for an intrusion panel area. It offers arm, force arm, disarm and
 * silence bells, depending on the area's current state and the permission flags the controller
 * exposes. Menu checks the tag type, reads the state once and adds the matching items. When
 * nothing was added it returns null. Each item's action forwards to a private method that calls
 * the matching controller method, which checks the permission again and queues the work on the
 * thread pool.
 */
using Ixdalin.Controls.Toolkit;
using ObjectRepository.Packages.OtherDevices.IntrusionPanel;
using System.Windows.Forms;
using Ixdalin.Vms.Client.OpClient.IntrusionPanelController.Resources;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;
using Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl;

namespace Ixdalin.Vms.Client.OpClient.IntrusionPanelController
{
    internal sealed class IntrusionPanelAreaMenuProvider : MenuProviderBase
    {
        #region Private fields

        /// <summary>
        /// Provides state lookups, permission flags, the service version check and the commands; it
        /// is set once in the constructor.
        /// </summary>
        private readonly IntrusionPanelController intrusionPanelController;

        #endregion

        #region Constructor

        private IntrusionPanelAreaMenuProvider(IntrusionPanelController intrusionPanelController)
        {
            this.intrusionPanelController = intrusionPanelController;
        }

        #endregion

        #region Public methods
        /// <inheritdoc/>
        public override Menu Menu(object tag)
        {
            // A tag that is not an area, including null, gets no menu.
            if (!(tag is IntrusionPanelAreaDataObject area))
            {
                return null;
            }

            var menu = new ContextMenu();

            // Read once, so every item below is decided from the same state. The controller
            // returns Unknown when the state table has no entry or no area state. Example:
            // Disarmed with both arm permissions gives Arm and Force arm, while Unknown gives no
            // item at all.
            AreaStateValue currentAreaState = intrusionPanelController.GetAreaState(area);

            //Arm
            if (currentAreaState == AreaStateValue.Disarmed)
            {
                // Arm and force arm are only offered for a Disarmed area, and each needs its own
                // permission.
                if (intrusionPanelController.ArmAreasEnabled)
                {
                    var armItem = MenuProviderBase.CreateMenuItem(Resources.Resources.AreaArm, -5, () => AreaArm(area));                                        
                    menu.MenuItems.Add(armItem);
                }
                if (intrusionPanelController.ForceArmAreasEnabled)
                {
                    var forceArmItem = MenuProviderBase.CreateMenuItem(Resources.Resources.AreaForceArm, -5, () => AreaForceArm(area));
                    menu.MenuItems.Add(forceArmItem);
                }
            }

            //Disarm
            if (intrusionPanelController.DisarmAreasEnabled && (currentAreaState == AreaStateValue.Armed))
            {
                // Disarm only appears for an Armed area when the user has the disarm permission.
                var disarmItem = MenuProviderBase.CreateMenuItem(Resources.Resources.AreaDisarm, -5, () => AreaDisarm(area));               
                menu.MenuItems.Add(disarmItem);
            }

            //SilenceBells
            if (intrusionPanelController.SilenceBellsEnabled && currentAreaState != AreaStateValue.Unknown)
            {
                // Silence bells is offered in every state except Unknown, including Armed and
                // Disarmed.
                var silenceBellsItem = MenuProviderBase.CreateMenuItem(Resources.Resources.AreaSilenceBells, -5, () => AreaSilenceBells(area));
                // The item stays visible but greyed out when the area's server has no proxy,
                // reports no DeviceControl version, or has a version without
                // SilenceBellsForIntrusionPanelArea. The check runs each time the menu is built.
                silenceBellsItem.Enabled = intrusionPanelController.IsSilenceBellsControlServiceActual(area);
                menu.MenuItems.Add(silenceBellsItem);
            }

            // Returning null instead of an empty ContextMenu means no menu is shown when no item
            // applies.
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

        private void AreaArm(IntrusionPanelAreaDataObject area)
        {
            // The controller queues the arm on the thread pool, so the click returns at once. A
            // failure is logged and shown in a message box on the UI thread.
            intrusionPanelController.ArmArea(area);
        }

        private void AreaForceArm(IntrusionPanelAreaDataObject area)
        {
            intrusionPanelController.ForceArmArea(area);
        }

        private void AreaDisarm(IntrusionPanelAreaDataObject area)
        {
            intrusionPanelController.DisarmArea(area);
        }

        private void AreaSilenceBells(IntrusionPanelAreaDataObject area)
        {
            intrusionPanelController.SilenceBells(area);
        }
        #endregion
    }
}
