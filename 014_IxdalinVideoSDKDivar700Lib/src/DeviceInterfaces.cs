/*
 * Declares the managed view of a COM automation API for video devices: enumerations for device
 * types, discovery modes and event types, and interfaces that the runtime binds to native objects
 * by their GUIDs. Collection interfaces give access to items through a VARIANT-typed indexer, and
 * a COM enumerator lets foreach walk them. Camera control goes through ICameraController.
 * ICameraController2 repeats the base members and adds capability getters and a command call.
 * Buffers hand out readable and writeable streams.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixdalin.VideoSDK.Divar700Lib
{
	
	/// <summary>
	/// Members without an explicit value take the previous value plus one. For example, dteVIP1600
	/// follows dteG4AutoDomeIP = 14 and so is 15, and dteNBC225P is 26. Several names share a
	/// value, such as 19, 53 to 56, 65 and 66. For those values, Enum.ToString and Enum.GetName may
	/// return any of the sharing names, and a switch cannot list two of them as separate cases.
	/// </summary>
	public enum DeviceTypeEnum
	{
		dteUnknown,
		dteVIPX1,
		dteVIPX2,
		dteVIPXD,
		dteVideoJetX10 = 5,
		dteVideoJetX20,
		dteVideoJetX40,
		dteVideoJetX40SN,
		dteVideoJetX10SN,
		dteVideoJetX20SN,
		dteDinionIP = 13,
		dteG4AutoDomeIP,
		dteVIP1600,
		dteFlexiDomeIP = 17,
		dteVIP1600XF = 19,
		/// <summary>
		/// This shares 19 with dteVIP1600XF, so a stored value cannot tell the two apart.
		/// </summary>
		dteVIP1600XFMD = 19,
		dteVIP1600XFM4 = 21,
		dteAutoDomeEasy,
		dteExtremeSeriesIP = 25,
		dteNBC225P,
		dteVIPX1XF = 30,
		dteNBC255P = 32,
		dteNBC255W,
		dteAutoDomeEasy2IVA = 35,
		dteAutoDomeEasy2,
		/// <summary>
		/// Implicit numbering resumes from dteAutoDomeEasy2 = 36, which makes this 37, and runs up
		/// to dteNDC255P = 48. Inserting a name anywhere in this run shifts every later value.
		/// </summary>
		dteVIPX1XFE,
		dteVJTX20XFE,
		dteVJTX40XFE,
		dteVIPX1XFW,
		dteVG5AutoDome700QT,
		dteNDx4xxP,
		dteNDx4xxPIVA,
		dteNBx4xxP,
		dteNBx4xxPIVA,
		dteVG4AutoDome,
		dteNDC225P,
		dteNDC255P,
		dteVOT320V = 50,
		dteNDC274Px = 53,
		dteNBx4xxPSD = 53,
		dteNDC284PT = 54,
		dteNBx4xxPSDIVA = 54,
		dteNTC265PI = 55,
		dteNDx4xxPSD = 55,
		dteNDN265PIO = 56,
		dteNDx4xxPSDIVA = 56,
		dteNBN921P = 57,
		/// <summary>
		/// This follows dteNBN921P = 57, so it is 58 and dteNDN921P is 59.
		/// </summary>
		dteNDN822x,
		dteNDN921P,
		dteNBC265W = 60,
		dteNDC265P,
		dteNBC265P,
		dteNDC225PI = 63,
		dteNTC255PI = 64,
		dteAutoDomeEasy2HDIVA = 65,
		dteAutoDomeJuniorHDIVA = 65,
		dteAutoDomeEasy2HD = 66,
		dteAutoDomeJuniorHD = 66,
		/// <summary>
		/// This is the third name on 66, so comparing a value against dteAutoDomeEasy2HD,
		/// dteAutoDomeJuniorHD or this member gives the same result.
		/// </summary>
		dteAutoDomeJuniorHDIVAFixed = 66,
		dteEX30IR = 67,
		dteVG5AutoDomeHD = 69,
		dteEX65 = 70,
		dteNBN832VxP = 71,
		dteNDN832V0xxP = 72,
		dteVIPXDHD = 73,
		dteDinionNERL2 = 75,
		dteMICxxx = 76,
		dte1200SeriesStorageSystem = 248,
		dte1400SeriesStorageSystem = 249,
		dteBSG = 251,
		dteSM = 252,
		dteMonitorWall = 254,
		dteNVR = 257,
		dteVideoJet8000 = 258,
		dteVIP10 = 259,
		dteVIP1000 = 260,
		dteVideoJet1000 = 265,
		dteVideoJet100 = 266,
		dteVideoJet10 = 267,
		dteVideoJet8008 = 268,
		dteVideoJet8004 = 269,
		dteDivar2 = 528,
		dteDiBos8 = 768,
		dteBRS = 769,
		dteDivarXF = 1536,
		dteDivar700 = 1537,
		dteDivar400 = 1538,
		dteDivar600 = 1539,
		dteDivarMR = 1792
	}

	/// <summary>
	/// Numbering starts at 1, so default(DiscoveryModeEnum), which is 0, matches no member;
	/// dmeWithinSubnet takes 2.
	/// </summary>
	public enum DiscoveryModeEnum
	{
		dmeCrossSubnet = 1,
		dmeWithinSubnet
	}

	/// <summary>
	/// Every member is numbered implicitly, from eteNone = 0 to eteRemoteAlarmRecording = 17, so
	/// eteNone is also the default value. Adding or moving a member changes the number of every
	/// member after it.
	/// </summary>
	public enum EventTypeEnum
	{
		eteNone,
		eteContact,
		eteRelay,
		eteVideoSignal,
		eteMotion,
		eteSystem,
		eteVideoRecorded,
		eteAudioRecorded,
		eteVideoLoss,
		eteProtected,
		eteOffline,
		eteBookmark,
		eteRemoteAlarm,
		etePreAlarmRecording,
		eteAlarmRecording,
		eteMotionRecording,
		eteVideoLossRecording,
		eteRemoteAlarmRecording
	}

	/// <summary>
	/// With ComImport and a Guid, the runtime obtains this interface from a native object by that
	/// IID. FDual lets callers reach the members through the vtable, in declaration order, or
	/// through IDispatch by their DispId values, so neither the order nor the ids can be changed
	/// freely.
	/// </summary>
	[Guid("23BF1E0D-B071-492D-88C7-86BD45B7C846"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
	public interface IAlarmInput
	{
		/// <summary>
		/// On COM interfaces, bool results and parameters are marshalled as VARIANT_BOOL by
		/// default.
		/// </summary>
		[DispId(1)]
		bool GetState();

		[DispId(4)]
		void SetState(bool State);
	}

	/// <summary>
	/// This layout is shared by the other plural interfaces here: a default member at DispId 0 for
	/// indexed access, an enumerator at DispId -4 and Count at DispId 1.
	/// </summary>
	[Guid("AAC714C6-2E20-415D-9D57-D906280E336F"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
	public interface IAlarmInputs : IEnumerable
	{
		/// <summary>
		/// DispId 0 is the default member for IDispatch clients. The index is marshalled as a
		/// VARIANT, so it is passed as a boxed object rather than a typed number.
		/// </summary>
		[DispId(0)]
		CAlarmInput this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [return: MarshalAs(UnmanagedType.Interface)] [DispId(0)] get; }

		/// <summary>
		/// DispId -4 marks the COM new-enum member. The custom marshaler wraps the returned
		/// IEnumVARIANT as an IEnumerator, and the new modifier hides the inherited IEnumerable
		/// method so that calls through this interface use the COM enumerator.
		/// </summary>
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();

		int Count { [DispId(1)] get; }
	}

	/// <summary>
	/// These methods return nothing; a failing HRESULT from the native object reaches the caller as
	/// an exception thrown by the runtime.
	/// </summary>
	[Guid("B06CFE14-678C-4AB5-A9A6-BDF31D4FE519"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
	public interface IArchiveWriter
	{
		[DispId(1)]
		void AddTrack(int TrackID);

		[DispId(2)]
		void ClearTracks();

		[DispId(5)]
		void StartSizeEstimation();

		[DispId(6)]
		void StartRecording();

		[DispId(7)]
		void Cancel();
	}

	/// <summary>
	/// This collection has the same layout as IAlarmInputs, with CAudioInput items.
	/// </summary>
	[Guid("DDBCA71F-5995-4FFA-966A-0B5A978F7FAE"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
	public interface IAudioInputs : IEnumerable
	{
		[DispId(0)]
		CAudioInput this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [return: MarshalAs(UnmanagedType.Interface)] [DispId(0)] get; }

		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();

		int Count { [DispId(1)] get; }
	}

	[Guid("6E2276C0-C93C-4FB0-83B1-8F6E908AFAD1"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
	public interface IAudioOutput
	{
		/// <summary>
		/// The stream is passed as a raw IUnknown, so the managed side does no type check on it.
		/// </summary>
		[DispId(1)]
		void SetStream([In, MarshalAs(UnmanagedType.IUnknown)] object pStream);
	}

	[Guid("B59E8E07-9B8C-453D-AD2B-D7DA0A7C36C3"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
	public interface IAudioOutputs : IEnumerable
	{
		[DispId(0)]
		CAudioOutput this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [return: MarshalAs(UnmanagedType.Interface)] [DispId(0)] get; }

		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();

		int Count { [DispId(1)] get; }
	}

	[Guid("4BB19EC4-6DE4-43D9-BE3C-43C5BDB0E33F"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
	public interface IAuxCommand
	{
		[DispId(3)]
		void Activate(bool OnOffFlag);
	}

	[Guid("48539692-174F-4DE6-A1AC-F9FFD7DE9C3E"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
	public interface IAuxCommands : IEnumerable
	{
		[DispId(0)]
		CAuxCommand this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [return: MarshalAs(UnmanagedType.Interface)] [DispId(0)] get; }

		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();

		int Count { [DispId(1)] get; }
	}

	/// <summary>
	/// InterfaceIsIUnknown makes this a vtable-only interface, so calls bind purely by declaration
	/// order and the DispId on Size plays no part in how it is called.
	/// </summary>
	[Guid("EA13A0DD-E4FB-40E4-A912-B8A28AE63FE5"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
	public interface IBuffer
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IReadableStream CreateReadableStream();


		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IWriteableStream CreateWriteableStream();


		[DispId(3)]
		int Size
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}

	[Guid("EA3F4BB4-7049-48F2-88CE-D65ABE574937"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
	public interface ICCLJob
	{
		[DispId(4)]
		void Start();

		[DispId(5)]
		void Cancel();
	}

	[Guid("E52D13FC-3754-4782-BE35-F68A5CFC3468"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
	public interface ICCLResponseData
	{
		/// <summary>
		/// The index is a 16-bit short, so positions above 32767 cannot be requested. Keys and
		/// values come back as BSTRs that are converted to managed strings.
		/// </summary>
		[DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetKeyAtIndex([In] short nIndex);


		[DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetValueAtKey([In, MarshalAs(UnmanagedType.BStr)] string bstKey);


		[DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetValueAtIndex([In] short nIndex);
	}

	[Guid("C8E21C13-4ACB-4B45-A049-A7C748FF4478"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
	public interface ICameraController
	{
		[DispId(1)]
		void Iris(int Speed);

		[DispId(2)]
		void Focus(int Speed);

		[DispId(3)]
		void PTZ(int PanSpeed, int TiltSpeed, int ZoomSpeed, PTZModeEnum Mode);

		[DispId(4)]
		void GotoPreset(int Preset);

		[DispId(5)]
		void SetPreset(int Preset);

		[DispId(9)]
		void SetController([In, MarshalAs(UnmanagedType.BStr)] string ModelName, [In, MarshalAs(UnmanagedType.BStr)] string XmlConfig, int ComPortNumber);

		/// <summary>
		/// By default, the array is marshalled as a SAFEARRAY passed by value, with DataLength sent
		/// as a separate argument.
		/// </summary>
		[DispId(15)]
		void SendData(byte[] Data, int DataLength);

		/// <summary>
		/// The array is passed by reference but marked In, so changes the native side makes to it
		/// are not copied back into the managed array.
		/// </summary>
		[DispId(16)]
		void SendData2([In] ref byte[] pData, int DataLength);
	}

	/// <summary>
	/// A .NET interface derived from a ComImport interface does not inherit the base vtable slots,
	/// so each base member is declared again with new. The combined declaration order, including
	/// the properties placed between SetPreset and SetController, defines the vtable layout.
	/// </summary>
	[Guid("2903680B-4B1D-4DF1-A911-59E5677C5057"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
	public interface ICameraController2 : ICameraController
	{
		[DispId(1)]
		new void Iris(int Speed);

		[DispId(2)]
		new void Focus(int Speed);

		[DispId(3)]
		new void PTZ(int PanSpeed, int TiltSpeed, int ZoomSpeed, PTZModeEnum Mode);

		[DispId(4)]
		new void GotoPreset(int Preset);

		[DispId(5)]
		new void SetPreset(int Preset);

		/// <summary>
		/// This and the following added properties are read-only getters whose values come from the
		/// native controller.
		/// </summary>
		[DispId(6)]
		IAuxCommands AuxCommands
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(7)]
		INameValuePairs Parameters
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(8)]
		IGCACollection ModelNames
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(9)]
		new void SetController([In, MarshalAs(UnmanagedType.BStr)] string ModelName, [In, MarshalAs(UnmanagedType.BStr)] string XmlConfig, int ComPortNumber);

		[DispId(10)]
		bool IsControllable
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(11)]
		int MaxAbsolutePanSpeed
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(12)]
		int MinAbsolutePanSpeed
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(13)]
		int MaxAbsoluteTiltSpeed
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(14)]
		int MinAbsoluteTiltSpeed
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(15)]
		new void SendData(byte[] Data, int DataLength);

		[DispId(16)]
		new void SendData2([In] ref byte[] pData, int DataLength);

		/// <summary>
		/// This is the only method ICameraController2 adds; every other added member is a getter.
		/// </summary>
		[DispId(17)]
		void SendCommand(int Command, CommandFunctionCodeEnum FunctionCode);
	}

	/// <summary>
	/// Stop is the only member declared here, and its filter is passed as IUnknown with no managed
	/// type check.
	/// </summary>
	[Guid("53AEB469-A05F-4C24-A3CA-83FFDFBEF547"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
	public interface IDataStream
	{
		[DispId(14)]
		void Stop([In, MarshalAs(UnmanagedType.IUnknown)] object pFilter);
	}
}
