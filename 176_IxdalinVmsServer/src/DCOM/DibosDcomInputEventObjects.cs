using System;
using interop.commoninterfaceslib;
using interop.jobserver;
using log4net;

namespace Ixdalin.Vms.Server.DCOM
{
    /// <summary> Delegate declaration for the <see cref="InputCtrlEvents.StatusEventHandler"/> event. </summary>
    /// <param name="info"> input information.</param>
    public delegate void InputCtrlEventHandler(IInputInfo info);
    /// <summary>
    /// Carries inputs that also expose IInputInfo2, which holds metadata.
    /// </summary>
    public delegate void MetaDataEventHandler(IInputInfo2 info2);

    /// <summary> Implements InputCtrlEvents interface and provides a notification mechanism for the input status handling. </summary>
    public class InputCtrlEvents : _IInputCtrlEvents
    {
        #region Implementation of _IInputCtrlEvents

        /// <summary> Called by DiBos server to signal changes of the input status. </summary>
        /// <param name="vStatus"> A variant value (of type 'IInputInfo') holding the new input status.</param>
        public void OnChanged(object vStatus)
        {
            // The variant arrives as an array, and only its last element is used as the newest
            // status.
            Array array = (Array)vStatus;
            var info = (IInputInfo)array.GetValue(array.GetUpperBound(0));
            if (StatusEventHandler != null)
                StatusEventHandler(info);
            // The status handler always runs before the metadata handler for the same
            // notification.
            var info2 = info as IInputInfo2;
            if(null != info2 && MetaDataEvent != null)
                MetaDataEvent(info2);
        }

        #endregion

        #region Events

        /// <summary> Delegate interface for the <see cref="OnChanged"/> event </summary>
        public event InputCtrlEventHandler StatusEventHandler;

        /// <summary> Delegate interface for the <see cref="OnChanged"/> event </summary>
        public event MetaDataEventHandler MetaDataEvent;
        #endregion
    }
}
