/*
 * Receives callbacks from COM event interfaces and relays each one to a .NET delegate. There is
 * one sealed class per event interface, and each one implements every interface method by calling
 * the matching public delegate field when it is set. Code elsewhere in the assembly creates an
 * instance through the internal constructor and assigns the delegate fields. The helper is then
 * handed to the event source. No shared state exists between classes, and no call order is
 * enforced here.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// FHidden keeps the class out of type library browsing, and ClassInterfaceType.None means COM
    /// sees only the implemented event interface, not a generated class interface.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed class _IVideoInputEvents_SinkHelper : _IVideoInputEvents
    {
        /// <summary>
        /// While this field is null, incoming SignalStateChanged calls are accepted and silently
        /// discarded.
        /// </summary>
        public _IVideoInputEvents_SignalStateChangedEventHandler m_SignalStateChangedDelegate;
        /// <summary>
        /// The constructor sets this to 0, and nothing else in these classes reads or writes it.
        /// </summary>
        public int m_dwCookie;

        public void SignalStateChanged(CVideoInput p_vi, bool p_locked, bool p_live, bool p_playback)
        {
            if (this.m_SignalStateChangedDelegate != null)
            {
                // A combined delegate runs every subscriber in order, and an exception from any of
                // them propagates back out of this callback to the caller.
                this.m_SignalStateChangedDelegate(p_vi, p_locked, p_live, p_playback);
                return;
            }
        }

        /// <summary>
        /// Being internal, instances can only be created inside this assembly, so outside code
        /// receives ready-made helpers.
        /// </summary>
        internal _IVideoInputEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_SignalStateChangedDelegate = null;
        }
    }

    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed class _IDeviceProxyEvents_SinkHelper : _IDeviceProxyEvents
    {
        /// <summary>
        /// Each of the four handlers is optional and independent, so a caller can subscribe to
        /// connection changes alone and leave the rest null.
        /// </summary>
        public _IDeviceProxyEvents_ConnectionStateChangedEventHandler m_ConnectionStateChangedDelegate;
        public _IDeviceProxyEvents_DeviceEventReceivedEventHandler m_DeviceEventReceivedDelegate;
        public _IDeviceProxyEvents_ConfigurationChangedEventHandler m_ConfigurationChangedDelegate;
        public _IDeviceProxyEvents_AlarmStateChangedEventHandler m_AlarmStateChangedDelegate;
        public int m_dwCookie;

        /// <summary>
        /// The sink only forwards the state it is given; it keeps no copy of earlier states to
        /// compare with.
        /// </summary>
        public void ConnectionStateChanged(object p_Device, ConnectResultEnum p_newState)
        {
            if (this.m_ConnectionStateChangedDelegate != null)
            {
                this.m_ConnectionStateChangedDelegate(p_Device, p_newState);
                return;
            }
        }

        public void DeviceEventReceived(object p_Device, CEvent p_Event)
        {
            if (this.m_DeviceEventReceivedDelegate != null)
            {
                this.m_DeviceEventReceivedDelegate(p_Device, p_Event);
                return;
            }
        }

        public void ConfigurationChanged(object p_Device, ConfigurationActionEnum p_ConfigAction)
        {
            if (this.m_ConfigurationChangedDelegate != null)
            {
                this.m_ConfigurationChangedDelegate(p_Device, p_ConfigAction);
                return;
            }
        }

        public void AlarmStateChanged(object p_Device, AlarmStateEnum p_State)
        {
            if (this.m_AlarmStateChangedDelegate != null)
            {
                this.m_AlarmStateChangedDelegate(p_Device, p_State);
                return;
            }
        }

        internal _IDeviceProxyEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_ConnectionStateChangedDelegate = null;
            this.m_DeviceEventReceivedDelegate = null;
            this.m_ConfigurationChangedDelegate = null;
            this.m_AlarmStateChangedDelegate = null;
        }
    }

    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed class _IOpenVcaConfigurationEvents_SinkHelper : _IOpenVcaConfigurationEvents
    {
        public _IOpenVcaConfigurationEvents_VcaConfigStateEventHandler m_VcaConfigStateDelegate;
        public _IOpenVcaConfigurationEvents_VcaConfigDownloadedInfoEventHandler m_VcaConfigDownloadedInfoDelegate;
        public int m_dwCookie;

        public void VcaConfigState(VcaConfigStateEnum p_State)
        {
            if (this.m_VcaConfigStateDelegate != null)
            {
                this.m_VcaConfigStateDelegate(p_State);
                return;
            }
        }

        /// <summary>
        /// The array reference is passed on as received, without copying or checking, so null or
        /// empty data reaches the handler unchanged.
        /// </summary>
        public void VcaConfigDownloadedInfo(int p_Id, byte[] p_VcaConfig)
        {
            if (this.m_VcaConfigDownloadedInfoDelegate != null)
            {
                this.m_VcaConfigDownloadedInfoDelegate(p_Id, p_VcaConfig);
                return;
            }
        }

        internal _IOpenVcaConfigurationEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_VcaConfigStateDelegate = null;
            this.m_VcaConfigDownloadedInfoDelegate = null;
        }
    }

    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed class _IAlarmInputEvents_SinkHelper : _IAlarmInputEvents
    {
        /// <summary>
        /// A null handler here means alarm state changes from this source are dropped rather than
        /// queued.
        /// </summary>
        public _IAlarmInputEvents_StateChangedEventHandler m_StateChangedDelegate;
        public int m_dwCookie;

        public void StateChanged(CAlarmInput p_AI, bool p_alarm)
        {
            if (this.m_StateChangedDelegate != null)
            {
                this.m_StateChangedDelegate(p_AI, p_alarm);
                return;
            }
        }

        internal _IAlarmInputEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_StateChangedDelegate = null;
        }
    }

    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed class _IVideoInputStateEvents_SinkHelper : _IVideoInputStateEvents
    {
        public _IVideoInputStateEvents_VideoInputStateChangedEventHandler m_VideoInputStateChangedDelegate;
        public int m_dwCookie;

        /// <summary>
        /// The handler receives both the input object and its new state, so one delegate can serve
        /// several inputs.
        /// </summary>
        public void VideoInputStateChanged(CVideoInput p_vi, VideoInputStateEnum p_viState)
        {
            if (this.m_VideoInputStateChangedDelegate != null)
            {
                this.m_VideoInputStateChangedDelegate(p_vi, p_viState);
                return;
            }
        }

        /// <summary>
        /// As in the other helpers, the event starts unsubscribed, and assigning the field later
        /// enables forwarding.
        /// </summary>
        internal _IVideoInputStateEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_VideoInputStateChangedDelegate = null;
        }
    }
}
