using System.Collections.Generic;
using System.Drawing;

namespace Ixdalin.HostApplication.Gui
{
    /// <summary>
    /// The attributes every group and control element of a layout has.
    /// </summary>
    internal interface IStandardAttributes
    {
        string Name { get; }
        string Text { get; }
        Size Size { get; }
        Size MinSize { get; }
        bool ContextRequired { get; }
        IEnumerable<string> Visible { get; }
        IEnumerable<string> Selected { get; }
        IEnumerable<string> SelectedAtStartup { get; }
    }
}
