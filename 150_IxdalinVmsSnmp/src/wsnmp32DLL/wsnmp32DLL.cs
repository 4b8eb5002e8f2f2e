using System;
using System.Runtime.InteropServices;

namespace Ixdalin.Vms.Snmp.wsnmp32DLL
{
    #region Managed structures
	
	/// <summary>
	/// Octet structure
	/// typedef struct _SMIOCTETS
	/// {
	///	   ULONG	size;
	///    BYTE*	octets
	/// } SMIOCTETS;
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct SMIOCTETS
	{
		public uint size;
		public IntPtr octets;
	}

	/// <summary>
	/// Object identifier
	/// typedef struct _SMIOID
	/// {
	/// 	ULONG size;
	///		ULONG* dwords
	///	} SMIOID;
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct SMIOID
	{
		public uint size;
		/// <summary>
		/// The pointer points at size consecutive 32-bit sub-identifiers.
		/// </summary>
		public IntPtr dwords;
	}

	/// <summary>
	/// typedef union _SMIVUNION
	/// {
	///		INT			sNumber;
	///		UINT		uNumber;
	///		LONGLONG	hNumber;
	///		SMIOCTETS	str;
	///		SMIOID		oid;
	///		BYTE		empty;
	///	} SMIVUNION;
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct SMIVUNION
	{
		/// <summary>
		/// All members share offset 0, so only the member that matches SMIVALUE.type is meaningful.
		/// </summary>
		[FieldOffset(0)]public int sNumber;
		[FieldOffset(0)]public uint uNumber;
		[FieldOffset(0)]public long hNumber;
		[FieldOffset(0)]public SMIOCTETS str;
		[FieldOffset(0)]public SMIOID oid;
		[FieldOffset(0)]public byte empty;
	}

	/// <summary>
	/// typedef struct _SMIVALUE
	/// {
	///		SNMPAPI_SYNTAX	type;
	///		SMIVUNION		val;
	///	} SMIVALUE;
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct SMIVALUE
	{
		/// <summary>
		/// The union sits at offset 8, after the 4-byte syntax enum and padding, so its pointer
		/// members are pointer-aligned in a 64-bit process.
		/// </summary>
		[FieldOffset(0)]public SNMPAPI_SYNTAX type;
		[FieldOffset(8)] public SMIVUNION val;
	}

	/// <summary>
	/// typedef struct _VENDORINFO
	/// {
	///		LPSTR			vendorName;
	///		LPSTR			vendorContact;
	///		LPSTR			vendorVersionId;
	///		LPSTR			vendorVersionDate;
	///		INT				vendorEnterprise;
	///	} VENDORINFO;
	///	typedef VENDORINFO* LPVENDORINFO;
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct VENDORINFO
	{
		/// <summary>
		/// These are fixed-size inline character buffers. Longer vendor strings are truncated when
		/// marshalled.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=64)] public string vendorName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=64)] public string vendorContact;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=32)] public string vendorVersionId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=32)] public string vendorVersionDate;
		public int vendorEnterprise;
	}

	#endregion

	#region Managed enums

	/// <summary>
	/// typedef enum _SNMP_SYNTAX
	/// {
	/// 	(Data Type)				(Mgmt)	(PDU)
	/// 	SNMP_SYNTAX_INT			INTEGER	2
	/// 	SNMP_SYNTAX_OCTETS		String	4
	/// 	SNMP_SYNTAX_NULL		NULL	5
	/// 	SNMP_SYNTAX_OID			OBJID	6
	/// 	SNMP_SYNTAX_IPADDR		IpAddr	64
	/// 	SNMP_SYNTAX_CNTR32		Counter	65
	/// 	SNMP_SYNTAX_GAUGE32		Gauge	66
	/// 	SNMP_SYNTAX_TIMETICKS	Tticks	67
	/// 	SNMP_SYNTAX_OPAQUE		Opaque	68
	/// 	SNMP_SYNTAX_UINT32		UInt	71
	/// 	SNMP_SYNTAX_NOSUCHOBJECT		128
	/// 	SNMP_SYNTAX_NOSUCHINSTANCE		129
	/// 	SNMP_SYNTAX_ENDOFMIBVIEW		130
	/// } SNMP_SYNTAX, *LPSNMP_SYNTAX;
	/// 
	/// </summary>
	public enum SNMPAPI_SYNTAX
	{
		/// <summary>
		/// Invalid is 0, so a zeroed SMIVALUE carries this syntax.
		/// </summary>
		Invalid = 0,
		SNMP_SYNTAX_SEQUENCE = 48, // 0x30
		/// <summary>
		/// INT and INT32 share the value 2. Switches and ToString cannot tell them apart.
		/// </summary>
		SNMP_SYNTAX_INT = 2, 
		SNMP_SYNTAX_INT32 = 2, 
		SNMP_SYNTAX_BITS = 3, 
		SNMP_SYNTAX_OCTETS = 4, 
		SNMP_SYNTAX_NULL = 5, 
		SNMP_SYNTAX_OID = 6, 
		SNMP_SYNTAX_IPADDR = 64, // 0x40
		SNMP_SYNTAX_CNTR32 = 65, // 0x41
		SNMP_SYNTAX_GAUGE32 = 66, // 0x42
		SNMP_SYNTAX_TIMETICKS = 67, // 0x43
		SNMP_SYNTAX_OPAQUE = 68, // 0x44
		SNMP_SYNTAX_NSAPADDR = 69, // 0x45
		SNMP_SYNTAX_CNTR64 = 70, // 0x46
		SNMP_SYNTAX_UINT32 = 71, // 0x47
		SNMP_SYNTAX_NOSUCHOBJECT = 128, // 0x80
		SNMP_SYNTAX_NOSUCHINSTANCE = 129, // 0x81
		SNMP_SYNTAX_ENDOFMIBVIEW = 130, // 0x82
		/// <summary>
		/// The names 215's variable binding builder uses for octets and OIDs.
		/// </summary>
		SNMPAPI_OCTETS = SNMP_SYNTAX_OCTETS,
		SNMPAPI_OID = SNMP_SYNTAX_OID,
	}

	/// <summary>
	/// typedef enum _SNMPAPI_STATUS
	/// {
	///		SNMPAPI_SUCCESS					(1)
	///		SNMPAPI_FAILURE                 (0)
	///		SNMPAPI_ALLOC_ERROR             (2)
	///		SNMPAPI_CONTEXT_INVALID         (3)
	///		SNMPAPI_CONTEXT_UNKNOWN         (4)
	///		SNMPAPI_ENTITY_INVALID          (5)
	///		SNMPAPI_ENTITY_UNKNOWN          (6)
	///		SNMPAPI_INDEX_INVALID           (7)
	///		SNMPAPI_NOOP                    (8)
	///		SNMPAPI_OID_INVALID             (9)
	///		SNMPAPI_OPERATION_INVALID       (10)
	///		SNMPAPI_OUTPUT_TRUNCATED        (11)
	///		SNMPAPI_PDU_INVALID             (12)
	///		SNMPAPI_SESSION_INVALID         (13)
	///		SNMPAPI_SYNTAX_INVALID          (14)
	///		SNMPAPI_VBL_INVALID             (15)
	///		SNMPAPI_MODE_INVALID            (16)
	///		SNMPAPI_SIZE_INVALID            (17)
	///		SNMPAPI_NOT_INITIALIZED			(18)
	///		SNMPAPI_MESSAGE_INVALID			(19)
	///		SNMPAPI_HWND_INVALID			(20)
	///		SNMPAPI_OTHER_ERROR             (99)
	///		SNMPAPI_TL_NOT_INITIALIZED      (100)
	///		SNMPAPI_TL_NOT_SUPPORTED        (101)
	///		SNMPAPI_TL_NOT_AVAILABLE        (102)
	///		SNMPAPI_TL_RESOURCE_ERROR       (103)
	///		SNMPAPI_TL_UNDELIVERABLE        (104)
	///		SNMPAPI_TL_SRC_INVALID          (105)
	///		SNMPAPI_TL_INVALID_PARAM        (106)
	///		SNMPAPI_TL_IN_USE               (107)
	///		SNMPAPI_TL_TIMEOUT              (108)
	///		SNMPAPI_TL_PDU_TOO_BIG          (109)
	///		SNMPAPI_TL_OTHER                (199)
	/// } SNMPAPI_STATUS, *LPSNMPAPI_STATUS;
	/// </summary>
	public enum SNMPAPI_STATUS : uint
	{
		/// <summary>
		/// Unlike usual conventions, 1 means success and 0 means failure.
		/// </summary>
		SNMPAPI_FAILURE = 0,
		SNMPAPI_SUCCESS = 1,
		SNMPAPI_ALLOC_ERROR = 2,
		SNMPAPI_CONTEXT_INVALID = 3,
		SNMPAPI_CONTEXT_UNKNOWN = 4,
		SNMPAPI_ENTITY_INVALID = 5,
		SNMPAPI_ENTITY_UNKNOWN = 6,
		SNMPAPI_INDEX_INVALID = 7,
		SNMPAPI_NOOP = 8,
		SNMPAPI_OID_INVALID = 9,
		SNMPAPI_OPERATION_INVALID = 10, // 0x0000000A
		SNMPAPI_OUTPUT_TRUNCATED = 11, // 0x0000000B
		SNMPAPI_PDU_INVALID = 12, // 0x0000000C
		SNMPAPI_SESSION_INVALID = 13, // 0x0000000D
		SNMPAPI_SYNTAX_INVALID = 14, // 0x0000000E
		SNMPAPI_VBL_INVALID = 15, // 0x0000000F
		SNMPAPI_MODE_INVALID = 16, // 0x00000010
		SNMPAPI_SIZE_INVALID = 17, // 0x00000011
		SNMPAPI_NOT_INITIALIZED = 18, // 0x00000012
		SNMPAPI_MESSAGE_INVALID = 19, // 0x00000013
		SNMPAPI_HWND_INVALID = 20, // 0x00000014
		SNMPAPI_OTHER_ERROR = 99, // 0x00000063
		SNMPAPI_TL_NOT_INITIALIZED = 100, // 0x00000064
		SNMPAPI_TL_NOT_SUPPORTED = 101, // 0x00000065
		SNMPAPI_TL_NOT_AVAILABLE = 102, // 0x00000066
		SNMPAPI_TL_RESOURCE_ERROR = 103, // 0x00000067
		SNMPAPI_TL_UNDELIVERABLE = 104, // 0x00000068
		SNMPAPI_TL_SRC_INVALID = 105, // 0x00000069
		SNMPAPI_TL_INVALID_PARAM = 106, // 0x0000006A
		SNMPAPI_TL_IN_USE = 107, // 0x0000006B
		SNMPAPI_TL_TIMEOUT = 108, // 0x0000006C
		SNMPAPI_TL_PDU_TOO_BIG = 109, // 0x0000006D
		SNMPAPI_TL_OTHER = 199, // 0x000000C7
	}

	/// <summary>
	/// typedef enum _SNMPAPI_RETRANSMIT_MODE
	///	{
	///		SNMPAPI_OFF					(0),
	///		SNMPAPI_ON					(1),
	/// }
	/// </summary>
	public enum SNMPAPI_RETRANSMIT : int
	{
		SNMPAPI_OFF = 0,
		SNMPAPI_ON = 1,
	}

	/// <summary>
	/// typedef enum _SNMPAPI_TRANSLATE_MODE
	///	{
	///		SNMPAPI_TRANSLATED			(0),
	///		SNMPAPI_UNTRANSLATED_V1		(1),
	///		SNMPAPI_UNTRANSLATED_V2		(2),
	/// }
	/// </summary>
	public enum SNMPAPI_TRANSLATE : int
	{
		SNMPAPI_TRANSLATED = 0,
		SNMPAPI_UNTRANSLATED_V1 = 1,
		SNMPAPI_UNTRANSLATED_V2 = 2,
	}

	/// <summary>
	/// typedef enum _SNMP_PDU
	/// {
	///		SNMP_PDU_GET					(0xA0)
	///     SNMP_PDU_GETNEXT				(0xA1)
	///     SNMP_PDU_RESPONSE				(0xA2)
	///     SNMP_PDU_SET					(0xA3)
	///     SNMP_PDU_V1TRAP					(0xA4)
	///     SNMP_PDU_GETBULK				(0xA5)
	///     SNMP_PDU_INFORM					(0xA6)
	///     SNMP_PDU_TRAP		            (0xA7)
	/// } SNMP_PDU, *LPSNMP_PDU;
	/// </summary>
	public enum SNMPAPI_PDU : int
	{
		Invalid = 0,
		/// <summary>
		/// These are the ASN.1 context tags of the PDU types, 0xA0 to 0xA7.
		/// </summary>
		SNMP_PDU_GET = 160, // 0x000000A0
		SNMP_PDU_GETNEXT = 161, // 0x000000A1
		SNMP_PDU_RESPONSE = 162, // 0x000000A2
		SNMP_PDU_SET = 163, // 0x000000A3
		SNMP_PDU_V1TRAP = 164, // 0x000000A4
		SNMP_PDU_GETBULK = 165, // 0x000000A5
		SNMP_PDU_INFORM = 166, // 0x000000A6
		SNMP_PDU_TRAP = 167, // 0x000000A7
	}

	/// <summary>
	/// typedef enum _SNMP_ERROR_STATUS
	/// {
	/// 	SNMP_ERROR_NOERROR				(0),
	/// 	SNMP_ERROR_TOOBIG				(1),
	/// 	SNMP_ERROR_NOSUCHNAME			(2),
	/// 	SNMP_ERROR_BADVALUE				(3),
	/// 	SNMP_ERROR_READONLY				(4),
	/// 	SNMP_ERROR_GENERR				(5),
	/// 	SNMP_ERROR_NOACCESS				(6),
	/// 	SNMP_ERROR_WRONGTYPE			(7),
	/// 	SNMP_ERROR_WRONGLENGTH			(8),
	/// 	SNMP_ERROR_WRONGENCODING		(9),
	/// 	SNMP_ERROR_WRONGVALUE			(10),
	/// 	SNMP_ERROR_NOCREATION			(11),
	/// 	SNMP_ERROR_INCONSISTENTVALUE	(12),
	/// 	SNMP_ERROR_RESOURCEUNAVAILABLE	(13),
	/// 	SNMP_ERROR_COMMITFAILED			(14),
	/// 	SNMP_ERROR_UNDOFAILED			(15),
	/// 	SNMP_ERROR_AUTHORIZATIONERROR	(16),
	/// 	SNMP_ERROR_NOTWRITABLE			(17),
	/// 	SNMP_ERROR_INCONSISTENTNAME		(18)
	/// } SNMP_ERROR_STATUS, *LPSNMP_ERROR_STATUS;
	/// </summary>
	public enum SNMP_ERROR_STATUS : int
	{
		/// <summary>
		/// These follow the SNMP error-status codes. Values 6 to 18 exist only in SNMPv2 responses.
		/// </summary>
		SNMP_ERROR_NOERROR = 0,
		SNMP_ERROR_TOOBIG = 1,
		SNMP_ERROR_NOSUCHNAME = 2,
		SNMP_ERROR_BADVALUE = 3,
		SNMP_ERROR_READONLY = 4,
		SNMP_ERROR_GENERR = 5,
		SNMP_ERROR_NOACCESS = 6,
		SNMP_ERROR_WRONGTYPE = 7,
		SNMP_ERROR_WRONGLENGTH = 8,
		SNMP_ERROR_WRONGENCODING = 9,
		SNMP_ERROR_WRONGVALUE = 10,
		SNMP_ERROR_NOCREATION = 11,
		SNMP_ERROR_INCONSISTENTVALUE = 12,
		SNMP_ERROR_RESOURCEUNAVAILABLE = 13,
		SNMP_ERROR_COMMITFAILED = 14,
		SNMP_ERROR_UNDOFAILED = 15,
		SNMP_ERROR_AUTHORIZATIONERROR = 16,
		SNMP_ERROR_NOTWRITABLE = 17,
		SNMP_ERROR_INCONSISTENTNAME = 18,
	}

	#endregion Managed Enums
}
