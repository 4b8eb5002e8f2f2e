/*
 * Holds one menu item's id, text, checked and enabled flags and a free tag; the constructor just
 * copies its arguments into public, mutable fields.
 */
namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmList.Impl
{
    internal class MenuItemData
    {
        public MenuItemData(int itemId, string text, bool isChecked, bool isEnabled, object tag)
        {
            Id = itemId;
            Text = text;
            IsChecked = isChecked;
            IsEnabled = isEnabled;
            Tag = tag;
        }

        public int Id;
        public string Text;
        public bool IsChecked;
        public bool IsEnabled;
        public object Tag;
    }
}
