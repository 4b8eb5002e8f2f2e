/*
 * Callback signature that receives the data of a clicked menu item.
 */
namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmList.Impl
{
    internal delegate void MenuItemClickedHandler(MenuItemData itemData);
}
