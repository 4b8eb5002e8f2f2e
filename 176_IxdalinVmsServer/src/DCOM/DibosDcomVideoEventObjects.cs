using System;
using interop.jobserver;
using log4net;

namespace Ixdalin.Vms.Server.DCOM
{
    /// <summary> Delegate declaration for the <see cref="VideoCtrlStatusEvents.StatusEventHandler"/> event. </summary>
    /// <param name="info"> video information. </param>
    public delegate void VideoCtrlStatusEventHandler(IVideoInfo info);

    /// <summary> Implements VideoCtrlStatusEvents interface and provides a notification mechanism for the video status handling. </summary>
    public class VideoCtrlStatusEvents : _IVideoCtrlStatusEvents
    {
        public event VideoCtrlStatusEventHandler StatusEventHandler;
        public void OnStatus(object vStatus)
        {
            // As with inputs, only the last array element is delivered.
            Array array = (Array)vStatus;
            var info = (IVideoInfo)array.GetValue(array.GetUpperBound(0));
            if (StatusEventHandler != null)
                StatusEventHandler(info);
        }
    }
}
