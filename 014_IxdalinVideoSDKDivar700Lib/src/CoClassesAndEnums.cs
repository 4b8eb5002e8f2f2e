/*
 * Declares the managed side of a COM video library. It has sink helpers that pass native callbacks
 * on to .NET delegates, enums for states and return codes, and ComImport classes whose extern
 * methods are carried out by native COM objects. A caller creates one of the ComImport classes and
 * calls its methods. Events arrive either through the _Event interfaces named in each class's
 * ComSourceInterfaces string or through a sink helper whose delegate field the caller fills. The
 * only mutable state is in the sink helpers, a delegate and a cookie, and both start empty;
 * warning 1591 on undocumented public members is off until the end of the file.
 */
#pragma warning disable 1591

namespace Ixdalin.VideoSDK.Divar700Lib {
    
    
    /// <summary>
    /// Receives TextMessage calls through _ITextEvents and hands them to one delegate field. With
    /// ClassInterfaceType.None, COM sees only the _ITextEvents members and no class interface, and
    /// FHidden flags the type as hidden in type library terms.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _ITextEvents_SinkHelper : _ITextEvents {
        
        /// <summary>
        /// A plain public field, so whatever delegate is stored here, single or multicast, gets
        /// each message. While it is null, incoming messages are dropped.
        /// </summary>
        public _ITextEvents_TextMessageEventHandler m_TextMessageDelegate;
        
        /// <summary>
        /// Set to 0 by the constructor and not touched again inside this class, so any other value
        /// here is written and read by code outside it.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// Takes the message time and text as they arrive. The null test turns a message that comes
        /// before a delegate is set, or after it is cleared, into a no-op instead of a
        /// NullReferenceException.
        /// </summary>
        public void TextMessage(System.DateTime a, string b) {
            if ((this.m_TextMessageDelegate != null)) {
                this.m_TextMessageDelegate(a, b);
            }
        }
        
        /// <summary>
        /// Internal, so only code in this assembly can create a sink. Both fields are set
        /// explicitly, although 0 and null are already their defaults.
        /// </summary>
        internal _ITextEvents_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_TextMessageDelegate = null;
        }
    }
    
    /// <summary>
    /// Same relay pattern as the text sink, but for NameUpdated calls from _IVideoOutputEvents,
    /// which carry only a name string.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _IVideoOutputEvents_SinkHelper : _IVideoOutputEvents {
        
        public _IVideoOutputEvents_NameUpdatedEventHandler m_NameUpdatedDelegate;
        
        public int m_dwCookie;
        
        /// <summary>
        /// Passes the name on unchanged; nothing here checks it, so a null name reaches the
        /// delegate as null.
        /// </summary>
        public void NameUpdated(string a) {
            if ((this.m_NameUpdatedDelegate != null)) {
                this.m_NameUpdatedDelegate(a);
            }
        }
        
        /// <summary>
        /// Starts with no delegate and cookie 0, so NameUpdated does nothing until a delegate is
        /// assigned.
        /// </summary>
        internal _IVideoOutputEvents_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_NameUpdatedDelegate = null;
        }
    }

    /// <summary>
    /// Numbered from zero, so an unset field of this type reads as ateIpAddress.
    /// </summary>
    public enum AddressTypeEnum {
        
        ateIpAddress = 0,

        ateMacAddress = 1,

        ateUrl = 2,
    }
    
    /// <summary>
    /// Numbered from 1, so default(AlarmStateEnum), value 0, is not a named member. A field left
    /// unset holds none of the three states, and a switch over them falls to its default branch.
    /// </summary>
    public enum AlarmStateEnum {
        
        aseNoAlarm = 1,

        aseAlarm = 2,

        /// <summary>
        /// Separate from aseAlarm, so a test written as == aseAlarm does not match value 3.
        /// </summary>
        aseUnacknowledgedAlarm = 3,
    }
    
    /// <summary>
    /// Eight values, 0 to 7. An unset value reads as awsInitialized.
    /// </summary>
    public enum ArchiveWriterStatusEnum {
        
        awsInitialized = 0,

        awsEstimating = 1,

        awsRecording = 2,

        awsCompleted = 3,

        awsCancelled = 4,

        awsFailure = 5,

        awsDiskFull = 6,

        awsConnectionLost = 7,
    }
    
    /// <summary>
    /// Members are distinct bits, 1 and 2, so they can be OR-ed. The enum has no [Flags] attribute,
    /// so ToString of acfIncludeAudio | acfBackChannelAudio gives "3" rather than both names. To
    /// test for one option, use (value &amp; acfIncludeAudio) != 0 rather than ==.
    /// </summary>
    public enum AudioChannelFlags {
        
        acfNone = 0,
        
        acfIncludeAudio = 1,
        
        acfBackChannelAudio = 2,
    }
    
    
    /// <summary>
    /// Zero is aseUnknown, so a default value reads neither as aseFailed nor as aseSucceeded. The
    /// ase prefix is also used by AlarmStateEnum, so members must be qualified by their enum type.
    /// </summary>
    public enum AuthenticityStateEnum {
        
        aseUnknown = 0,
        
        aseFailed = 1,
        
        aseSucceeded = 2,
    }

    /// <summary>
    /// CArchiveWriterClass.CCLJobEvent takes a value of this type as its first argument.
    /// </summary>
    public enum CCLJobStatusEnum {
        
        CCLJobInitialized = 0,

        CCLJobRunning = 1,

        CCLJobCompleted = 2,

        CCLJobCancelled = 3,

        CCLJobError = 4,
    }
    
    /// <summary>
    /// CCLError is 0 and CCLSuccess is 1, so reading the code as a C-style boolean goes wrong:
    /// CCLInProgress (2) through CCLSessionTerminated (5) are nonzero too.
    /// default(CCLReturnCodeEnum) is CCLError, so success needs an explicit comparison with
    /// CCLSuccess.
    /// </summary>
    public enum CCLReturnCodeEnum {
        
        CCLError = 0,

        CCLSuccess = 1,

        CCLInProgress = 2,
        
        CCLForcedOff = 3,

        CCLSessionTimedOut = 4,
        
        CCLSessionTerminated = 5,
    }

    /// <summary>
    /// ComImport with a Guid means new CAlarmInputClass() asks COM to create the object registered
    /// under that CLSID. The extern members have no managed body, and calls go to the native
    /// object. The ComSourceInterfaces string names one source interface and ends with a double \0.
    /// The runtime uses it to connect handlers added through _IAlarmInputEvents_Event.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("DC9EFF82-9F0E-4D72-A19F-D3474FD474D4")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(1024)]
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute("Ixdalin.VideoSDK.Divar700Lib._IAlarmInputEvents\0\0")]
    public class CAlarmInputClass : IAlarmInput, CAlarmInput, _IAlarmInputEvents_Event {
        
        /// <summary>
        /// DispId is the dispatch ID used when this member is called late bound through IDispatch;
        /// an early-bound call goes through the interface instead.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        public virtual extern bool GetState();

        /// <summary>
        /// The DispIds in this class are 1 and 4, not consecutive. They must match what the native
        /// object expects, so renumbering them breaks late-bound calls.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        public virtual extern void SetState([System.Runtime.InteropServices.In()] bool State);
    }
    
    /// <summary>
    /// Raises _IArchiveWriterEvents and also implements _ICCLJobEvents, so the same object is a
    /// target for CCLJobEvent calls, the events that CCclJobClass declares as its source.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("ACBE284A-FDCF-4719-B110-E2B653FA061D")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(1024)]
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute("Ixdalin.VideoSDK.Divar700Lib._IArchiveWriterEvents\0\0")]
    public class CArchiveWriterClass : IArchiveWriter, CArchiveWriter, _IArchiveWriterEvents_Event, _ICCLJobEvents {
        
        /// <summary>
        /// Tracks are given by integer ID, one per call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        public virtual extern void AddTrack([System.Runtime.InteropServices.In()] int TrackID);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        public virtual extern void ClearTracks();

        /// <summary>
        /// Size estimation and recording are separate calls, DispIds 5 and 6, and neither returns a
        /// value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        public virtual extern void StartSizeEstimation();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        public virtual extern void StartRecording();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        public virtual extern void Cancel();

        /// <summary>
        /// ref byte passes the address of one byte, so a chunk is given as ref buffer[0] and
        /// ChunkSize counts the bytes from there. With an empty array, ref buffer[0] throws
        /// IndexOutOfRangeException before the call, so a zero-size chunk needs some other byte
        /// variable to point at.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CCLJobEvent([System.Runtime.InteropServices.In()] CCLJobStatusEnum JobStatus, [System.Runtime.InteropServices.In()] ref byte pChunk, [System.Runtime.InteropServices.In()] int ChunkSize);
    }
    
    /// <summary>
    /// Audio output with one method, which takes its stream as a raw COM pointer.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("56F30897-E10B-4203-B9F9-31D8C2E51D8B")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(1024)]
    public class CAudioOutputClass : IAudioOutput, CAudioOutput {
        
        /// <summary>
        /// Marshalled as IUnknown, so the argument travels as an untyped COM pointer, and a null
        /// argument goes across as a null pointer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        public virtual extern void SetStream([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pStream);
    }
    
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("96FB270D-1DDE-40E3-B6B1-CBF3D722E30E")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(1024)]
    public class CAuxCommandClass : IAuxCommand, CAuxCommand {
        
        /// <summary>
        /// The only member of this class, with DispId 3.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        public virtual extern void Activate([System.Runtime.InteropServices.In()] bool OnOffFlag);
    }
    
    /// <summary>
    /// ICameraController and ICameraController2 share Iris, Focus, PTZ, GotoPreset, SetPreset,
    /// SetController, SendData and SendData2. The public virtual versions serve calls made on the
    /// class or through ICameraController. The explicit versions below serve only an
    /// ICameraController2 reference.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("F1BD3208-CCA6-4D02-8955-1C53BE53A1C2")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(1024)]
    public class CCameraControllerClass : ICameraController, CCameraController, ICameraController2 {
        
        /// <summary>
        /// Speed is a signed int and is not checked here; it goes to the native object as given.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        public virtual extern void Iris([System.Runtime.InteropServices.In()] int Speed);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        public virtual extern void Focus([System.Runtime.InteropServices.In()] int Speed);
        
        /// <summary>
        /// Pan, tilt and zoom speeds travel in one call, so moving on one axis still means passing
        /// values for the other two.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        public virtual extern void PTZ([System.Runtime.InteropServices.In()] int PanSpeed, [System.Runtime.InteropServices.In()] int TiltSpeed, [System.Runtime.InteropServices.In()] int ZoomSpeed, [System.Runtime.InteropServices.In()] PTZModeEnum Mode);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        public virtual extern void GotoPreset([System.Runtime.InteropServices.In()] int Preset);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        public virtual extern void SetPreset([System.Runtime.InteropServices.In()] int Preset);

        /// <summary>
        /// Model name and XML configuration are marshalled as BSTRs, so a .NET null goes across as
        /// a null BSTR and "" as a zero-length one. The COM port travels as a plain int.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        public virtual extern void SetController([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string ModelName, [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string XmlConfig, [System.Runtime.InteropServices.In()] int ComPortNumber);
        
        /// <summary>
        /// The array and DataLength are separate arguments, and the signature does not tie them
        /// together. Keeping DataLength within Data.Length is up to the caller, for example passing
        /// an 8-byte buffer with 3 to mean its first three bytes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        public virtual extern void SendData([System.Runtime.InteropServices.In()] byte[] Data, [System.Runtime.InteropServices.In()] int DataLength);

        /// <summary>
        /// Unlike SendData, the array reference is passed by ref, so the argument must be an
        /// assignable variable. [In] asks the marshaller to copy it only inward.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        public virtual extern void SendData2([System.Runtime.InteropServices.In()] ref byte[] pData, [System.Runtime.InteropServices.In()] int DataLength);

        /// <summary>
        /// Explicit ICameraController2 version: a separate extern entry from the public Iris above,
        /// reached only when the object is held as ICameraController2.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void Ixdalin.VideoSDK.Divar700Lib.ICameraController2.Iris([System.Runtime.InteropServices.In()] int Speed);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void Ixdalin.VideoSDK.Divar700Lib.ICameraController2.Focus([System.Runtime.InteropServices.In()] int Speed);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void Ixdalin.VideoSDK.Divar700Lib.ICameraController2.PTZ([System.Runtime.InteropServices.In()] int PanSpeed, [System.Runtime.InteropServices.In()] int TiltSpeed, [System.Runtime.InteropServices.In()] int ZoomSpeed, [System.Runtime.InteropServices.In()] Ixdalin.VideoSDK.Divar700Lib.PTZModeEnum Mode);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void Ixdalin.VideoSDK.Divar700Lib.ICameraController2.GotoPreset([System.Runtime.InteropServices.In()] int Preset);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void Ixdalin.VideoSDK.Divar700Lib.ICameraController2.SetPreset([System.Runtime.InteropServices.In()] int Preset);

        /// <summary>
        /// Get-only and reachable only through ICameraController2. The result is marshalled as a
        /// COM interface, and each read calls into the native object.
        /// </summary>
        extern Ixdalin.VideoSDK.Divar700Lib.IAuxCommands Ixdalin.VideoSDK.Divar700Lib.ICameraController2.AuxCommands {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Same shape as AuxCommands: a get-only interface result read from the native object on
        /// each access.
        /// </summary>
        extern Ixdalin.VideoSDK.Divar700Lib.INameValuePairs Ixdalin.VideoSDK.Divar700Lib.ICameraController2.Parameters {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Model names come back as another COM interface, reachable only through
        /// ICameraController2.
        /// </summary>
        extern Ixdalin.VideoSDK.Divar700Lib.IGCACollection Ixdalin.VideoSDK.Divar700Lib.ICameraController2.ModelNames {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void Ixdalin.VideoSDK.Divar700Lib.ICameraController2.SetController([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string ModelName, [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string XmlConfig, [System.Runtime.InteropServices.In()] int ComPortNumber);

        /// <summary>
        /// Exists only as an explicit ICameraController2 member, so a caller holding
        /// CCameraControllerClass must cast before reading it.
        /// </summary>
        extern bool Ixdalin.VideoSDK.Divar700Lib.ICameraController2.IsControllable {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The minimum and maximum pan and tilt speeds are four separate read-only properties, all
        /// explicit. A caller that bounds a speed for PTZ reads both ends through
        /// ICameraController2.
        /// </summary>
        extern int Ixdalin.VideoSDK.Divar700Lib.ICameraController2.MaxAbsolutePanSpeed {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        extern int Ixdalin.VideoSDK.Divar700Lib.ICameraController2.MinAbsolutePanSpeed {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        extern int Ixdalin.VideoSDK.Divar700Lib.ICameraController2.MaxAbsoluteTiltSpeed {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        extern int Ixdalin.VideoSDK.Divar700Lib.ICameraController2.MinAbsoluteTiltSpeed {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void Ixdalin.VideoSDK.Divar700Lib.ICameraController2.SendData([System.Runtime.InteropServices.In()] byte[] Data, [System.Runtime.InteropServices.In()] int DataLength);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void Ixdalin.VideoSDK.Divar700Lib.ICameraController2.SendData2([System.Runtime.InteropServices.In()] ref byte[] pData, [System.Runtime.InteropServices.In()] int DataLength);
        
        /// <summary>
        /// Public and virtual like the ICameraController members, but with no DispId. Takes a
        /// command number together with a CommandFunctionCodeEnum.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SendCommand([System.Runtime.InteropServices.In()] int Command, [System.Runtime.InteropServices.In()] CommandFunctionCodeEnum FunctionCode);
    }
    
    /// <summary>
    /// Read-only access to keyed response data: keys by position, and values either by key or by
    /// position.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("B2149A2B-B7F0-4B39-B335-9D9BFD354FC4")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(1024)]
    public class CCclCommandClass : ICCLResponseData, CCclCommand {
        
        /// <summary>
        /// The index is a 16-bit short, so positions above 32767 cannot be named. The key comes
        /// back as a BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetKeyAtIndex([System.Runtime.InteropServices.In()] short nIndex);
        
        /// <summary>
        /// Looks a value up by its key string rather than by position.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetValueAtKey([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstKey);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetValueAtIndex([System.Runtime.InteropServices.In()] short nIndex);
    }
    
    /// <summary>
    /// Declares _ICCLJobEvents as its event source, the interface that CArchiveWriterClass
    /// implements to receive CCLJobEvent. Handlers attach through _ICCLJobEvents_Event.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("B8A3A311-209A-4496-8608-ABE66BB72E03")]
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute("Ixdalin.VideoSDK.Divar700Lib._ICCLJobEvents\0\0")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(1024)]
    public class CCclJobClass : ICCLJob, CCclJob, _ICCLJobEvents_Event {
        
        /// <summary>
        /// Start and Cancel take no arguments and return nothing, so job progress can only be
        /// followed through the events.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        public virtual extern void Start();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        public virtual extern void Cancel();
    }
    
    /// <summary>
    /// Implements ten interfaces and lists four event sources in one ComSourceInterfaces string,
    /// separated by \0 and closed by \0\0. The string is split across + only for length, so the
    /// pieces must join into exactly those names: "_IOpenLiveS" + "treamEvents" must stay
    /// contiguous.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("92B449B0-0DBE-480E-8604-CB8729C7338A")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(1024)]
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute("Ixdalin.VideoSDK.Divar700Lib._IDataStreamEvents\0Ixdalin.VideoSDK.Divar700Lib._IOpenLiveS" +
        "treamEvents\0Ixdalin.VideoSDK.Divar700Lib._IOpenVcaConfigurationEvents\0Ixdalin.VideoSDK.Di" +
        "var700Lib._ITextEvents\0\0")]
    public class CDataStreamClass : IDataStream, CDataStream, _IDataStreamEvents_Event, IDataStream2, IOpenVcaConfiguration, IOpenDataStream3, IOpenLiveStream2, _IOpenLiveStreamEvents_Event, _IOpenVcaConfigurationEvents_Event, _ITextEvents_Event {
        
        /// <summary>
        /// The filter is passed as IUnknown, so any COM object, or null, can be given.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        public virtual extern void Stop([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pFilter);
        
        /// <summary>
        /// As with CCLJobEvent, the buffer is passed as ref to its first byte with Length counting
        /// the bytes. An empty array cannot supply ref pBuffer[0].
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void UploadConfiguration([System.Runtime.InteropServices.In()] ref byte pBuffer, [System.Runtime.InteropServices.In()] int Length);

        /// <summary>
        /// Takes no arguments and returns nothing, so no configuration data comes back from this
        /// call itself.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DownloadConfiguration();
        
        /// <summary>
        /// The index is unsigned, so a negative position cannot be passed. The result is an untyped
        /// COM object; casting it to a specific interface makes the runtime query the native object
        /// for that interface, and the cast throws InvalidCastException if the object does not
        /// support it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        public virtual extern object GetStream([System.Runtime.InteropServices.In()] uint Index);
        
        /// <summary>
        /// EnableEvents and DisableEvents form a pair with no arguments and no result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void EnableEvents();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DisableEvents();

        /// <summary>
        /// StartStreaming and StopStreaming are likewise a pair with no arguments.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void StartStreaming();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void StopStreaming();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void RequestKeyItem();
    }
    
    /// <summary>
    /// Proxy core with a Startup and Shutdown pair. It carries a different TypeLibType value from
    /// the other classes in this file.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("7D3995BE-85D5-49AA-9A68-6A51C95A8A0D")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(1026)]
    public class CDivar700ProxyCoreClass : IOpenVDPCore, CDivar700ProxyCore {
        
        /// <summary>
        /// Receives the IOpenCore object as a COM interface pointer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Startup([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IOpenCore pOpenCore);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Shutdown();
    }
}
#pragma warning restore 1591
