/*
 * Declares the WinSNMP calls as P/Invoke entry points, with handles kept as IntPtr. The usual
 * order is SnmpStartup, then a session with a callback, then entities and a context from strings,
 * then a variable binding list and a PDU, then SnmpSendMsg. Incoming messages are taken with
 * SnmpRecvMsg in the callback and unpacked with SnmpGetPduData, SnmpCountVbl and SnmpGetVb. Each
 * handle or descriptor WinSNMP creates stays allocated until the matching Free function or
 * SnmpClose releases it.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixdalin.Vms.Snmp.wsnmp32DLL
{
    /// <summary>
    /// The state argument of SnmpRegister: whether trap and notification messages are wanted.
    /// </summary>
    public enum SNMPAPI_REQ : uint
    {
        /// <summary>
        /// Cast to uint for the state argument of SnmpRegister.
        /// </summary>
        SNMPAPI_UNREQUEST = 0,
        SNMPAPI_REQUEST = 1,
    }

    /// <summary>
    /// ASN.1 context tags of the PDU types, as SnmpGetPduData reports them.
    /// </summary>
    public enum PDUTypes : uint
    {
        /// <summary>
        /// Each tag is 0xA0, the ASN.1 context class with the constructed bit, plus the PDU number:
        /// 0xA5 is PDU 5 and 0xA7 is PDU 7.
        /// </summary>
        SNMPAPI_GETREQUEST_TAG = 0xA0,
        SNMPAPI_GETNEXTREQUEST_TAG = 0xA1,
        SNMPAPI_GETBULKREQUEST_TAG = 0xA5,
        SNMPAPI_TRAP_TAG = 0xA7,
    }

    /// <summary>
    /// The WinSNMP functions of wsnmp32.dll that the engines call. Handles (session, entity,
    /// context, PDU, variable binding list) are passed as IntPtr; strings are ANSI.
    /// </summary>
    public static class SnmpAPI
    {
        private const string WinSnmp = "wsnmp32.dll";

        /// <summary>
        /// Called by the session when a message arrives; the message is read with SnmpRecvMsg.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate SNMPAPI_STATUS SnmpCallback(IntPtr session, IntPtr hwnd, int msg, uint wparam, uint lparam, IntPtr data);

        /// <summary>
        /// WinSNMP requires this before any other call. The out values report the implemented
        /// version and the default translate and retransmit modes.
        /// </summary>
        [DllImport(WinSnmp)]
        public static extern SNMPAPI_STATUS SnmpStartup(out int majorVersion, out int minorVersion, out int level, out int translateMode, out int retransmitMode);

        /// <summary>
        /// Native code keeps a pointer to the callback, so the caller must hold a reference to the
        /// delegate for the life of the session, or the garbage collector can collect it. Functions
        /// that return a handle give IntPtr.Zero on failure, and SnmpGetLastError gives the reason.
        /// </summary>
        [DllImport(WinSnmp)]
        public static extern IntPtr SnmpCreateSession(IntPtr hwnd, uint msg, SnmpCallback callback, IntPtr clientData);

        [DllImport(WinSnmp)]
        public static extern SNMPAPI_STATUS SnmpSetRetransmitMode(SNMPAPI_RETRANSMIT retransmitMode);

        [DllImport(WinSnmp)]
        public static extern SNMPAPI_STATUS SnmpSetTranslateMode(SNMPAPI_TRANSLATE translateMode);

        [DllImport(WinSnmp)]
        public static extern SNMPAPI_STATUS SnmpClose(IntPtr session);

        [DllImport(WinSnmp)]
        public static extern SNMPAPI_STATUS SnmpGetLastError(IntPtr session);

        /// <summary>
        /// A zero entity, context or notification handle widens the registration to any value;
        /// state is a SNMPAPI_REQ cast to uint.
        /// </summary>
        [DllImport(WinSnmp)]
        public static extern SNMPAPI_STATUS SnmpRegister(IntPtr session, IntPtr srcEntity, IntPtr dstEntity, IntPtr context, IntPtr notification, uint state);

        [DllImport(WinSnmp)]
        public static extern SNMPAPI_STATUS SnmpListen(IntPtr entity, SNMPAPI_RETRANSMIT status);

        /// <summary>
        /// The entities, context and PDU handed back belong to the caller and must be freed.
        /// </summary>
        [DllImport(WinSnmp)]
        public static extern SNMPAPI_STATUS SnmpRecvMsg(IntPtr session, out IntPtr srcEntity, out IntPtr dstEntity, out IntPtr context, out IntPtr pdu);

        [DllImport(WinSnmp)]
        public static extern SNMPAPI_STATUS SnmpSendMsg(IntPtr session, IntPtr srcEntity, IntPtr dstEntity, IntPtr context, IntPtr pdu);

        [DllImport(WinSnmp, CharSet = CharSet.Ansi)]
        public static extern IntPtr SnmpStrToEntity(IntPtr session, string entity);

        /// <summary>
        /// The caller allocates size bytes at buffer and reads the ANSI text from it, for example
        /// with Marshal.PtrToStringAnsi; SnmpOidToStr works the same way.
        /// </summary>
        [DllImport(WinSnmp)]
        public static extern SNMPAPI_STATUS SnmpEntityToStr(IntPtr entity, int size, IntPtr buffer);

        [DllImport(WinSnmp)]
        public static extern SNMPAPI_STATUS SnmpSetPort(IntPtr entity, uint port);

        [DllImport(WinSnmp)]
        public static extern SNMPAPI_STATUS SnmpFreeEntity(IntPtr entity);

        [DllImport(WinSnmp)]
        public static extern IntPtr SnmpStrToContext(IntPtr session, ref SMIOCTETS community);

        [DllImport(WinSnmp)]
        public static extern SNMPAPI_STATUS SnmpFreeContext(IntPtr context);

        [DllImport(WinSnmp)]
        public static extern IntPtr SnmpCreatePdu(IntPtr session, int pduType, int requestId, int errorStatus, int errorIndex, IntPtr vbl);

        [DllImport(WinSnmp)]
        public static extern SNMPAPI_STATUS SnmpGetPduData(IntPtr pdu, out int pduType, out int requestId, out int errorStatus, out int errorIndex, out IntPtr vbl);

        [DllImport(WinSnmp)]
        public static extern SNMPAPI_STATUS SnmpFreePdu(IntPtr pdu);

        [DllImport(WinSnmp)]
        public static extern IntPtr SnmpCreateVbl(IntPtr session, ref SMIOID name, ref SMIVALUE value);

        /// <summary>
        /// Returns the number of bindings in the list, or SNMPAPI_FAILURE.
        /// </summary>
        [DllImport(WinSnmp)]
        public static extern SNMPAPI_STATUS SnmpCountVbl(IntPtr vbl);

        /// <summary>
        /// Index 1 is the first binding.
        /// </summary>
        [DllImport(WinSnmp)]
        public static extern SNMPAPI_STATUS SnmpGetVb(IntPtr vbl, int index, ref SMIOID name, ref SMIVALUE value);

        /// <summary>
        /// Index 0 appends the binding.
        /// </summary>
        [DllImport(WinSnmp)]
        public static extern SNMPAPI_STATUS SnmpSetVb(IntPtr vbl, int index, ref SMIOID name, ref SMIVALUE value);

        [DllImport(WinSnmp)]
        public static extern SNMPAPI_STATUS SnmpFreeVbl(IntPtr vbl);

        [DllImport(WinSnmp, CharSet = CharSet.Ansi)]
        public static extern SNMPAPI_STATUS SnmpStrToOid(string oid, ref SMIOID result);

        [DllImport(WinSnmp)]
        public static extern SNMPAPI_STATUS SnmpOidToStr(ref SMIOID oid, int size, IntPtr buffer);

        /// <summary>
        /// Frees memory WinSNMP allocated inside an SMIOID, such as one filled by SnmpStrToOid or
        /// SnmpGetVb; the overload below does the same for SMIOCTETS.
        /// </summary>
        [DllImport(WinSnmp)]
        public static extern SNMPAPI_STATUS SnmpFreeDescriptor(int syntax, ref SMIOID descriptor);

        [DllImport(WinSnmp)]
        public static extern SNMPAPI_STATUS SnmpFreeDescriptor(int syntax, ref SMIOCTETS descriptor);
    }
}
