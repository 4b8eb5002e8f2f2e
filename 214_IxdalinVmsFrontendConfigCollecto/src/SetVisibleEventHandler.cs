/*
 * Declares an internal delegate type taking one boolean and returning nothing.
 */
namespace Ixdalin.Vms.Frontend.ConfigCollector
{
    internal delegate void SetVisibleHandler(bool bShow);
}
