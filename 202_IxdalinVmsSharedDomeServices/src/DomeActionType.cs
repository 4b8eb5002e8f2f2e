using System;

namespace Ixdalin.Vms.Shared.Dome.Services
{
    /// <summary>A continuous dome action (focus, iris) that is completed (stopped) once its control is released.</summary>
    public enum DomeActionType
    {
        Focus,
        Iris
    }

    /// <summary>Raised when a continuous dome action's control is released; the action is then to be completed.</summary>
    public class ActionCompletedEventArgs : EventArgs
    {
        public ActionCompletedEventArgs(DomeActionType action)
        {
            Action = action;
        }

        public DomeActionType Action { get; private set; }
    }
}
