using System;

namespace Ixdalin.HostApplication.Gui
{
    /// <summary>
    /// Organizes the layout of the controls of one window; disposing it releases the dock manager.
    /// </summary>
    public interface ILayoutMgr : IDisposable
    {
    }
}
