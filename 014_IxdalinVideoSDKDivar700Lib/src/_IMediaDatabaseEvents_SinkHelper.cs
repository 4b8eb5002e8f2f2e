/*
 * Forwards media-database callbacks from _IMediaDatabaseEvents to two public delegate fields, one
 * for progress reports and one for info text. Each callback is dropped when its own field is null,
 * so either handler can be attached alone.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace Ixdalin.VideoSDK.Divar700Lib
{
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IMediaDatabaseEvents_SinkHelper : _IMediaDatabaseEvents
    {

        public _IMediaDatabaseEvents_ProgressEventHandler m_ProgressDelegate;
        public _IMediaDatabaseEvents_InfoEventHandler m_InfoDelegate;
        public int m_dwCookie;

        /// <summary>
        /// The progress value, stream number and VideoSdkHresultEnum detail reach the handler
        /// exactly as received; a handler that throws lets the exception leave this method.
        /// </summary>
        public void Progress(int Progress,
                             int StreamNr,
                             VideoSdkHresultEnum MDBProgressDetail)
        {
            if (m_ProgressDelegate != null)
            {
                m_ProgressDelegate(Progress,
                                   StreamNr,
                                   MDBProgressDetail);
            }
            else
            {
                return;
            }
        }

        public void Info(string Info)
        {
            if (m_InfoDelegate != null)
            {
                m_InfoDelegate(Info);
            }
            else
            {
                return;
            }
        }

        internal _IMediaDatabaseEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_ProgressDelegate = null;
            m_InfoDelegate = null;
        }
    }
}
