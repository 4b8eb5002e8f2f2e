/*
 * Declares a by-name lookup of layouts, plus a check for whether a name is present.
 */
using Ixdalin.HostApplication.Gui.FrontEnd.Framework.Support;
using ObjectRepository;

namespace Ixdalin.HostApplication.Gui.Layout
{
    public interface ILayoutProvider
    {
        bool Contains(string layoutName);
        ILayout this[string layoutName] { get; }
    }

}
