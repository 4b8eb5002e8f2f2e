/*
 * Forwards StateChanged callbacks from _IRelayEvents, carrying the relay and its new bool state,
 * to m_StateChangedDelegate, and returns without effect when that field is null.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace Ixdalin.VideoSDK.Divar700Lib
{
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IRelayEvents_SinkHelper : _IRelayEvents
    {

        public _IRelayEvents_StateChangedEventHandler m_StateChangedDelegate;
        public int m_dwCookie;

        public void StateChanged(CRelay Relay,
                                 bool State)
        {
            if (m_StateChangedDelegate != null)
            {
                m_StateChangedDelegate(Relay,
                                       State);
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Internal constructor: the helper is created only from within this assembly, with the
        /// cookie at zero and no handler set.
        /// </summary>
        internal _IRelayEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_StateChangedDelegate = null;
        }
    }
}
