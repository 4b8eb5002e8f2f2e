/*
 * Public entry point to the internal provider classes, building a fresh provider with its own
 * dialog on each call. The two offsite variants differ only in their title and in whether the
 * chosen file must already exist.
 */
namespace Ixdalin.HostApplication.Gui
{
    using Ixdalin.Controls.EventItemBasedComboBox;

    public static class NewEntryProviderFactory
    {
        public static INewEntryProvider GetNewIpConnectionEntryProvider()
        {
            return new NewIpConnectionEntryProvider();
        }

        public static INewEntryProvider GetNewOffsiteConnectionEntryProvider(string initialDirectory)
        {
            return new NewOffsiteConnectionEntryProvider(initialDirectory);
        }

        public static INewEntryProvider GetBrowseOffsiteConnectionEntryProvider(string initialDirectory)
        {
            return new BrowseOffsiteConnectionEntryProvider(initialDirectory);
        }
    }
}
