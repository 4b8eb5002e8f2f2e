/*
 * Relays each CCLResponse callback from the _ICclEvents interface to m_CCLResponseDelegate,
 * passing the data string, count and command through unchanged, and does nothing while that field
 * is null.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace Ixdalin.VideoSDK.Divar700Lib
{
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _ICclEvents_SinkHelper : _ICclEvents
    {

        public _ICclEvents_CCLResponseEventHandler m_CCLResponseDelegate;
        public int m_dwCookie;

        public void CCLResponse(string Data,
                                int Count,
                                CCclCommand Command)
        {
            if (m_CCLResponseDelegate != null)
            {
                m_CCLResponseDelegate(Data,
                                      Count,
                                      Command);
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can create the helper; it starts with a zero
        /// cookie and no handler attached.
        /// </summary>
        internal _ICclEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_CCLResponseDelegate = null;
        }
    }
}
