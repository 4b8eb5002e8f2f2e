/*
 * Capability values are distinct bits that combine with OR; for example, mdErase | mdProtect is 3.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    public enum MediaDatabaseCapabilitiesEnum
    {
        mdNone = 0,
        mdErase = 1,
        mdProtect = 2,
        mdUnprotect = 4,
        mdAuthenticate = 8,
        mdText = 0x10,
        mdTextRegExp = 0x20,
        mdTextWildcards = 0x40
    }
}
