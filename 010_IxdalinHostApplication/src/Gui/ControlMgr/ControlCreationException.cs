using System;

namespace Ixdalin.HostApplication.Gui.ControlMgr
{
    /// <summary>
    /// Thrown by a control factory that cannot create its control (e.g. the user lacks the permission
    /// to see it).
    /// </summary>
    [Serializable]
    public class ControlCreationException : Exception
    {
    }
}
