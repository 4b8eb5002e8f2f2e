/*
 * Shows a NetworkAddressForm and, on OK, returns its trimmed address.
 */
namespace Ixdalin.HostApplication.Gui
{
    internal class NewIpConnectionEntryProvider : NewEntryProvider
    {
        internal NewIpConnectionEntryProvider() : base(new NetworkAddressForm())
        {
        }

        protected override string GetNewEntry()
        {
            return ((NetworkAddressForm)this.providerForm).NetworkAddress;
        }
    }
}
