/*
 * Adapts callbacks from COM-style event interfaces to .NET delegates. Each sealed class implements
 * one event interface. When a method of that interface is called, the class checks the matching
 * public delegate field and, if one is assigned, calls it with the same arguments; otherwise the
 * call does nothing. Code in the same assembly constructs a helper, whose constructor sets
 * m_dwCookie to zero and every delegate field to null, and then assigns the delegates it needs
 * before events arrive. None of the classes read m_dwCookie themselves.
 */
namespace Ixdalin.VideoSDK.Divar700Lib {

    /// <summary>
    /// ClassInterfaceType.None stops a class interface from being generated, so COM sees the object
    /// only through the event interface it implements. FHidden marks the type as hidden in the type
    /// library.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(
                                   System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(
                 System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _ISearchSessionEvents_SinkHelper
	    : _ISearchSessionEvents {
        /// <summary>
        /// This is public and is only set to zero in this class, so any other value it holds is
        /// written by code outside the class.
        /// </summary>
        public int m_dwCookie;
        public _ISearchSessionEvents_ProgressEventHandler m_ProgressDelegate;
        public _ISearchSessionEvents_ResultAvailableEventHandler
		    m_ResultAvailableDelegate;
        public _ISearchSessionEvents_TimelineAvailableEventHandler
		    m_TimelineAvailableDelegate;
        public _ISearchSessionEvents_TrackAvailableEventHandler
		    m_TrackAvailableDelegate;
        public _ISearchSessionEvents_VcaConfigResultAvailableEventHandler
		    m_VcaConfigResultAvailableDelegate;
        public _ISearchSessionEvents_DataSizeResultAvailableEventHandler
		    m_DataSizeResultAvailableDelegate;
        /// <summary>
        /// The progress value and the session are passed to the handler unchanged, and no range
        /// check is done here.
        /// </summary>
        public void Progress(System.Int32 progress, 
		    Ixdalin.VideoSDK.Divar700Lib.CSearchSession session) {
            // With no handler assigned, the callback returns silently. An event raised before a
            // delegate is set is dropped rather than causing an error.
            if (m_ProgressDelegate != null) {
                m_ProgressDelegate(progress, session);
            }
        }
        public void ResultAvailable(
		    Ixdalin.VideoSDK.Divar700Lib.SearchTypeEnum searchType, 
		    Ixdalin.VideoSDK.Divar700Lib.CSearchResult result, 
		    Ixdalin.VideoSDK.Divar700Lib.CSearchSession session) {
            if (m_ResultAvailableDelegate != null) {
                m_ResultAvailableDelegate(searchType, result, session);
            }
        }
        public void TimelineAvailable(
		    Ixdalin.VideoSDK.Divar700Lib.SearchTypeEnum searchType, 
		    Ixdalin.VideoSDK.Divar700Lib.ITimeline timeline, 
		    Ixdalin.VideoSDK.Divar700Lib.CSearchSession session) {
            if (m_TimelineAvailableDelegate != null) {
                m_TimelineAvailableDelegate(searchType, timeline, session);
            }
        }
        public void TrackAvailable(
		    Ixdalin.VideoSDK.Divar700Lib.SearchTypeEnum searchType, 
		    Ixdalin.VideoSDK.Divar700Lib.CTrack track, 
		    Ixdalin.VideoSDK.Divar700Lib.CSearchSession session) {
            if (m_TrackAvailableDelegate != null) {
                m_TrackAvailableDelegate(searchType, track, session);
            }
        }
        public void VcaConfigResultAvailable(
		    Ixdalin.VideoSDK.Divar700Lib.SearchTypeEnum searchType, 
		    Ixdalin.VideoSDK.Divar700Lib.CVcaConfigSearchResult result, 
		    Ixdalin.VideoSDK.Divar700Lib.CSearchSession session) {
            if (m_VcaConfigResultAvailableDelegate != null) {
                m_VcaConfigResultAvailableDelegate(searchType, result, session);
            }
        }
        public void DataSizeResultAvailable(
		    Ixdalin.VideoSDK.Divar700Lib.SearchTypeEnum searchType, 
		    Ixdalin.VideoSDK.Divar700Lib.CDataSizeResult result, 
		    Ixdalin.VideoSDK.Divar700Lib.CSearchSession session) {
            if (m_DataSizeResultAvailableDelegate != null) {
                m_DataSizeResultAvailableDelegate(searchType, result, session);
            }
        }
        /// <summary>
        /// The constructor is internal, so only this assembly can create a helper. The explicit
        /// zero and nulls match the fields' default values, so every event is unhandled until a
        /// delegate is assigned.
        /// </summary>
        internal _ISearchSessionEvents_SinkHelper(){
            m_dwCookie = 0;
            m_ProgressDelegate = null;
            m_ResultAvailableDelegate = null;
            m_TimelineAvailableDelegate = null;
            m_TrackAvailableDelegate = null;
            m_VcaConfigResultAvailableDelegate = null;
            m_DataSizeResultAvailableDelegate = null;
        }
    }

    /// <summary>
    /// This class follows the same pattern as the search-session helper: each of the three stream
    /// callbacks forwards to its own delegate only when that delegate is set.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(
                                   System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(
                 System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _IDataStreamEvents_SinkHelper
	    : _IDataStreamEvents {
        public int m_dwCookie;
        public _IDataStreamEvents_DisconnectedEventHandler m_DisconnectedDelegate;
        public _IDataStreamEvents_VolumeChangedEventHandler 
		    m_VolumeChangedDelegate;
        public _IDataStreamEvents_ConnectionStateChangedEventHandler
		    m_ConnectionStateChangedDelegate;
        public void Disconnected(Ixdalin.VideoSDK.Divar700Lib.CDataStream stream) {
            if (m_DisconnectedDelegate != null) {
                m_DisconnectedDelegate(stream);
            }
        }
        /// <summary>
        /// The volume is forwarded exactly as received, and this class applies no scaling or bounds
        /// to it.
        /// </summary>
        public void VolumeChanged(Ixdalin.VideoSDK.Divar700Lib.CDataStream stream, 
		    System.Int32 volume) {
            if (m_VolumeChangedDelegate != null) {
                m_VolumeChangedDelegate(stream, volume);
            }
        }
        public void ConnectionStateChanged(
		    Ixdalin.VideoSDK.Divar700Lib.CDataStream stream, 
		    Ixdalin.VideoSDK.Divar700Lib.ConnectResultEnum result) {
            if (m_ConnectionStateChangedDelegate != null) {
                m_ConnectionStateChangedDelegate(stream, result);
            }
        }
        /// <summary>
        /// All three delegates start as null, so a stream that disconnects before any handler is
        /// attached causes no call at all.
        /// </summary>
        internal _IDataStreamEvents_SinkHelper(){
            m_dwCookie = 0;
            m_DisconnectedDelegate = null;
            m_VolumeChangedDelegate = null;
            m_ConnectionStateChangedDelegate = null;
        }
    }

    [System.Runtime.InteropServices.ClassInterfaceAttribute(
                                   System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(
                 System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _IOpenLiveStreamEvents_SinkHelper
	    : _IOpenLiveStreamEvents {
        /// <summary>
        /// This field is public and is only set to zero here, as in the other helpers.
        /// </summary>
        public int m_dwCookie;
        public _IOpenLiveStreamEvents_NewItemsArrivedEventHandler
		    m_NewItemsArrivedDelegate;
        /// <summary>
        /// The source is typed as object and is passed on unchanged, so the handler must cast it to
        /// whatever type it expects.
        /// </summary>
        public void NewItemsArrived(object source, 
		                            Ixdalin.VideoSDK.Divar700Lib.IOpenMediaItems items) {
            if (m_NewItemsArrivedDelegate != null) {
                m_NewItemsArrivedDelegate(source, items);
            }
        }
        internal _IOpenLiveStreamEvents_SinkHelper(){
            m_dwCookie = 0;
            m_NewItemsArrivedDelegate = null;
        }
    }

    [System.Runtime.InteropServices.ClassInterfaceAttribute(
                                   System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(
                 System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _ICCLJobEvents_SinkHelper
	    : _ICCLJobEvents {
        public int m_dwCookie;
        public _ICCLJobEvents_CCLJobEventEventHandler m_CCLJobEventDelegate;
        /// <summary>
        /// The data argument arrives by reference and is passed to the delegate by reference. A
        /// handler that writes to it therefore changes the caller's byte. Size is passed along and
        /// is not checked against anything here.
        /// </summary>
        public void CCLJobEvent(
		    Ixdalin.VideoSDK.Divar700Lib.CCLJobStatusEnum status, ref System.Byte data, 
		    System.Int32 size) {
            if (m_CCLJobEventDelegate != null) {
                m_CCLJobEventDelegate(status, ref data, size);
            }
        }
        /// <summary>
        /// With the delegate left null, CCLJobEvent does nothing, and the data byte is not touched.
        /// </summary>
        internal _ICCLJobEvents_SinkHelper(){
            m_dwCookie = 0;
            m_CCLJobEventDelegate = null;
        }
    }
}
