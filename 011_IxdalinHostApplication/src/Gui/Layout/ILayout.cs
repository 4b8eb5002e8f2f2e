using System.Xml;

namespace Ixdalin.HostApplication.Gui.Layout
{
    /// <summary>
    /// A saved screen layout, as <see cref="ILayoutProvider"/> hands it out; the flags say whether it
    /// can serve as the control monitor or the alarm monitor.
    /// </summary>
    public interface ILayout
    {
        bool IsControlCapable { get; }
        bool IsAlarmCapable { get; }

        /// <summary>A reader of the layout's XML, which <see cref="LayoutMgrFactory"/> builds a window from.</summary>
        XmlReader CreateReader();
    }
}
