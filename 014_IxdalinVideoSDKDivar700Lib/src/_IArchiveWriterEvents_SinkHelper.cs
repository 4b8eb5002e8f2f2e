/*
 * Receives archive-writer callbacks through the _IArchiveWriterEvents interface and hands each
 * one, arguments unchanged, to its matching public delegate field. Each callback checks only its
 * own field, so one handler can be attached while the others stay null and their events are
 * ignored.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace Ixdalin.VideoSDK.Divar700Lib
{
    /// <summary>
    /// FHidden marks the type as hidden in type library listings, and ClassInterfaceType.None
    /// exposes it to COM only through the interface it implements.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IArchiveWriterEvents_SinkHelper : _IArchiveWriterEvents
    {

        public _IArchiveWriterEvents_RecordingProgressEventHandler m_RecordingProgressDelegate;
        public _IArchiveWriterEvents_EstimationProgressEventHandler m_EstimationProgressDelegate;
        public _IArchiveWriterEvents_SizeEstimationEventHandler m_SizeEstimationDelegate;
        public int m_dwCookie;

        /// <summary>
        /// If the writer reports Progress 40 while m_RecordingProgressDelegate holds a handler,
        /// that handler gets the same writer and 40; with the field null the call returns with no
        /// effect.
        /// </summary>
        public void RecordingProgress(CArchiveWriter ArchiveWriter,
                                      int Progress)
        {
            if (m_RecordingProgressDelegate != null)
            {
                m_RecordingProgressDelegate(ArchiveWriter,
                                            Progress);
            }
            else
            {
                return;
            }
        }

        public void EstimationProgress(CArchiveWriter ArchiveWriter,
                                       int Progress)
        {
            if (m_EstimationProgressDelegate != null)
            {
                m_EstimationProgressDelegate(ArchiveWriter,
                                             Progress);
            }
            else
            {
                return;
            }
        }

        public void SizeEstimation(CArchiveWriter ArchiveWriter,
                                   ulong Size)
        {
            if (m_SizeEstimationDelegate != null)
            {
                m_SizeEstimationDelegate(ArchiveWriter,
                                         Size);
            }
            else
            {
                return;
            }
        }

        internal _IArchiveWriterEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_RecordingProgressDelegate = null;
            m_EstimationProgressDelegate = null;
            m_SizeEstimationDelegate = null;
        }
    }
}
