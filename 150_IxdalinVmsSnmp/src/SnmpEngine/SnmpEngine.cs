/*
 * Wraps the WinSNMP native API in a managed engine that sends SNMP SET, GET/GETNEXT, trap and
 * response PDUs and turns incoming messages into .NET events. Start opens the library and a
 * session whose callback receives each message; Stop, Dispose or the finalizer close it again.
 * Every send builds native entity, OID, varbind-list, PDU and community-context handles, sends
 * them and frees them in a finally block. Incoming messages are decoded through the shared
 * unmanaged buffer mOTSBuffer into an SnmpMessage, then routed by PDU type to the response or trap
 * event. CheckInit makes the request methods fail until Start has run and a target address is set.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using Ixdalin.Net;
using Ixdalin.Vms.Snmp.wsnmp32DLL;
using log4net;

namespace Ixdalin.Vms.Snmp.SnmpEngine
{
  public class SnmpEngine : IDisposable
  {
    /// <summary>
    /// One variable binding from a received message, with the OID and the value both rendered as
    /// text by VblToArrayList.
    /// </summary>
    public struct TKeyValue
    {
      public string Key;
      public string Value;
    }

    private static readonly ILog Logger = LogManager.GetLogger(typeof(SnmpEngine));
    /// <summary>
    /// Session handle from SnmpCreateSession; every entity, PDU, varbind list and context created
    /// by this class belongs to this session.
    /// </summary>
    protected IntPtr mhSnmp = IntPtr.Zero;
    /// <summary>
    /// Unmanaged scratch buffer that receives entity and OID strings during decoding; it is shared
    /// by the callback and OidToString, so each string is copied out before the next conversion
    /// overwrites it.
    /// </summary>
    protected IntPtr mOTSBuffer = IntPtr.Zero;
    /// <summary>
    /// Community string sent as the context of every outgoing message, reads included.
    /// </summary>
    protected string WriteCommunity = null;
    /// <summary>
    /// Holds the callback delegate for as long as the session exists, so the garbage collector
    /// cannot reclaim it while native code may still call it.
    /// </summary>
    SnmpAPI.SnmpCallback mSnmpCallback = null;
    private NetworkDeviceAddress DestDeviceAddress = new NetworkDeviceAddress();
    protected bool mbStarted = false;
    /// <summary>
    /// The size of mOTSBuffer, allocated in Start and passed to every entity and OID string
    /// conversion that writes into it.
    /// </summary>
    protected const int GlobalDataBufferSize = 1408; // 0x00000580.

    public SnmpEngine()
    {
      // The default constructor sets only an empty community; the target is expected from
      // SetTarget.
      WriteCommunity = "";
    }

    public SnmpEngine(string WriteCommunity, string DestDeviceIP)
    {
      this.WriteCommunity = WriteCommunity;
      // The address is built in lookup mode from a name or IP string; CheckInit later rejects it
      // if it does not yield a usable address.
      DestDeviceAddress = new NetworkDeviceAddress(DestDeviceIP, NetworkDeviceAddress.enuDNSMode.lookup);
    }

    public SnmpEngine(string WriteCommunity, IPAddress DestDeviceIP)
    {
      this.WriteCommunity = WriteCommunity;
      DestDeviceAddress = new NetworkDeviceAddress(DestDeviceIP);
    }

    /// <summary>
    /// Resolves the local host on every read and returns its first IPv4 address; this is the source
    /// entity of every outgoing message.
    /// </summary>
    public IPAddress SourceDeviceIP
    {
      get
      {
        try
        {
          IPAddress[] addresses = Dns.GetHostAddresses(string.Empty);
          foreach (IPAddress ipaddress in addresses)
          {
            if (ipaddress.AddressFamily == AddressFamily.InterNetwork)
            {
              return ipaddress;
            }
          }
          throw new Exception("No valid ip4 address found.");
        }
        catch (Exception ex)
        {
          // Any failure, including the case with no IPv4 address, reaches the caller wrapped in
          // this one exception.
          throw new Exception("Cannot resolve my own ip address.", ex);
        }
      }
    }

    public ushort SourceDevicePort
    {
      get
      {
        return 163;
      }
    }

    protected bool Disposed { get; private set; }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      // Disposed is set in the finally block, so a throwing SnmpClose still marks the object
      // disposed and cleanup is not tried again.
      try
      {
        if (!Disposed)
        {
          // The same native cleanup runs whether the call comes from Dispose or the finalizer,
          // since disposing is not checked.
          if (mhSnmp != IntPtr.Zero)
          {
            SnmpAPI.SnmpClose(mhSnmp);
            mhSnmp = IntPtr.Zero;
          }
          if (mOTSBuffer != IntPtr.Zero)
          {
            Marshal.FreeHGlobal(mOTSBuffer);
            mOTSBuffer = IntPtr.Zero;
          }
        }
      }
      finally
      {
        Disposed = true;
      }
    }

    public delegate void dlgSNMPTrapEventHandler(SnmpTrap snmpTrap);

    public event dlgSNMPTrapEventHandler OnSNMPTrapEventHandler;

    /// <summary>
    /// With no subscriber the trap is dropped. Handlers run synchronously on the thread that calls
    /// the session callback.
    /// </summary>
    protected void FireSNMPTrap(SnmpTrap snmpTrap)
    {
      if (OnSNMPTrapEventHandler != null)
      {
        OnSNMPTrapEventHandler(snmpTrap);
      }
    }

    public delegate void dlgSNMPResponseEventHandler(int ErrorStatus);

    public event dlgSNMPResponseEventHandler OnSNMPResponseEventHandler;

    /// <summary>
    /// ErrorStatus is the status field of the response PDU. The send methods pass request id 0, so
    /// handlers cannot match a response to a particular request.
    /// </summary>
    protected void FireSNMPResponse(int ErrorStatus)
    {
      if (OnSNMPResponseEventHandler != null)
      {
        OnSNMPResponseEventHandler(ErrorStatus);
      }
    }

    ~SnmpEngine()
    {
      Dispose(false);
    }

    public virtual void Start()
    {
      // A second Start returns at once, so the buffer and session are created only once until Stop
      // runs.
      if (mbStarted)
      {
        return;
      }

      mbStarted = true;
      // The buffer must exist before the session is created, because the callback writes into it
      // as soon as messages arrive.
      mOTSBuffer = Marshal.AllocHGlobal(GlobalDataBufferSize);

      mSnmpCallback = SnmpCallback;

      int wMajorVersion;
      int wMinorVersion;
      int iMajorVersion;
      int iMinorVersion;
      int iTranslateMode;
      SNMPAPI_STATUS errorCode = SnmpAPI.SnmpStartup(out wMajorVersion, out wMinorVersion, out iMajorVersion, out iMinorVersion, out iTranslateMode);
      if (errorCode != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
      {
        throw new Exception("Snmp Initialization Error");
      }
      mhSnmp = SnmpAPI.SnmpCreateSession(IntPtr.Zero, 0, mSnmpCallback, IntPtr.Zero);
      // Retransmission is switched on for the library. The untranslated v2 mode makes entity
      // strings be read as literal addresses and context strings as community names, which is what
      // the send methods pass.
      SnmpAPI.SnmpSetRetransmitMode(SNMPAPI_RETRANSMIT.SNMPAPI_ON);
      SnmpAPI.SnmpSetTranslateMode(SNMPAPI_TRANSLATE.SNMPAPI_UNTRANSLATED_V2);
    }

    public virtual void Stop()
    {
      if (!mbStarted)
      {
        return;
      }

      mbStarted = false;
      // Stop frees the buffer but leaves mhSnmp holding the closed handle; Start creates a new
      // session on the next call.
      SnmpAPI.SnmpClose(mhSnmp);

      if (mOTSBuffer != IntPtr.Zero)
      {
        Marshal.FreeHGlobal(mOTSBuffer);
        mOTSBuffer = IntPtr.Zero;
      }
    }

    /// <summary>
    /// Called by the library for each incoming message: it receives the message, copies the source,
    /// destination, context and PDU into an SnmpMessage, frees the native handles and hands the
    /// result to OnSnmpMessage.
    /// </summary>
    protected virtual SNMPAPI_STATUS SnmpCallback(IntPtr session, IntPtr hwnd, int msg, uint wparam, uint lparam, IntPtr data)
    {
      SnmpMessage snmpMessage = new SnmpMessage();

      try
      {
        IntPtr pVbl;
        IntPtr pSrc, pDst, pContext, pPdu;
        SNMPAPI_STATUS ret = SnmpAPI.SnmpRecvMsg(session, out pSrc, out pDst, out pContext, out pPdu);
        if (ret != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
        {
          throw new Exception("SnmpRecvMsg Error");
        }

        #region get snmp message values

        // Each entity or context is rendered into mOTSBuffer and copied straight out; if a
        // conversion fails, that field is left unset rather than ending the decode.
        ret = SnmpAPI.SnmpEntityToStr(pSrc, GlobalDataBufferSize, mOTSBuffer);
        if (ret != SNMPAPI_STATUS.SNMPAPI_FAILURE)
        {
          snmpMessage.source = Marshal.PtrToStringAnsi(mOTSBuffer);
        }

        ret = SnmpAPI.SnmpEntityToStr(pDst, GlobalDataBufferSize, mOTSBuffer);
        if (ret != SNMPAPI_STATUS.SNMPAPI_FAILURE)
        {
          snmpMessage.destination = Marshal.PtrToStringAnsi(mOTSBuffer);
        }

        ret = SnmpAPI.SnmpEntityToStr(pContext, GlobalDataBufferSize, mOTSBuffer);
        if (ret != SNMPAPI_STATUS.SNMPAPI_FAILURE)
        {
          snmpMessage.context = Marshal.PtrToStringAnsi(mOTSBuffer);
        }

        // These handles are freed once their text has been read. The PDU is freed right after its
        // fields and varbind list have been taken out, and the list itself once it has been
        // converted.
        SnmpAPI.SnmpFreeEntity(pSrc);
        SnmpAPI.SnmpFreeEntity(pDst);
        SnmpAPI.SnmpFreeContext(pContext);

        ret = SnmpAPI.SnmpGetPduData(pPdu, out snmpMessage.type, out snmpMessage.id, out snmpMessage.status, out snmpMessage.index, out pVbl);
        SnmpAPI.SnmpFreePdu(pPdu);
        if (ret != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
        {
          throw new Exception("SnmpGetPduData Error");
        }

        snmpMessage.parameterlist = VblToArrayList(pVbl);

        SnmpAPI.SnmpFreeVbl(pVbl);

        #endregion

        // Any exception in receiving, decoding or handling the message, subscriber exceptions
        // included, is caught below and dropped, and the library is always told the message was
        // handled.
        OnSnmpMessage(snmpMessage);
      }
      catch (Exception)
      {
      }

      return SNMPAPI_STATUS.SNMPAPI_SUCCESS;
    }

    protected virtual void OnSnmpMessage(SnmpMessage msg)
    {
      if (Logger.IsDebugEnabled)
        Logger.Debug("SNMP msg received: " + msg);

      // 0xa2 and 0xa7 are the BER tags of the SNMP Response and SNMPv2-Trap PDUs; every other PDU
      // type is logged at debug level and ignored.
      switch (msg.type)
      {
        case 0xa2:
          FireSNMPResponse(msg.status);
          break;
        case 0xa7:
          FireSNMPTrap(new SnmpTrap(msg));
          break;
        default:
          break;
      }
    }

    public void SetTarget(IPAddress DestDeviceIP, string WriteCommunity)
    {
      this.WriteCommunity = WriteCommunity;
      DestDeviceAddress = new NetworkDeviceAddress(DestDeviceIP);
    }

    /// <summary>
    /// The value is sent with INTEGER syntax through a cast to int, so values above int.MaxValue go
    /// on the wire as negative numbers; for example 4294967295 becomes -1.
    /// </summary>
    public virtual void SetUInt32(string VariableOID, uint Value)
    {
      CheckInit(true);

      // Source and destination entities, OID, varbind list, PDU and context are created anew for
      // each call and all freed in the finally block below.
      IntPtr hSource = SnmpAPI.SnmpStrToEntity(mhSnmp, (SourceDeviceIP).ToString());
      IntPtr hDest = SnmpAPI.SnmpStrToEntity(mhSnmp, DestDeviceAddress.ToString());
      SMIOID pVar = StringToOid(VariableOID);
      SMIVALUE pVal = new SMIVALUE();
      pVal.type = SNMPAPI_SYNTAX.SNMP_SYNTAX_INT;
      pVal.val.sNumber = (int)Value;
      IntPtr pVbl = SnmpAPI.SnmpCreateVbl(mhSnmp, ref pVar, ref pVal);
      // Request id, error status and error index are all 0 for a SET; any reply arrives later
      // through the callback as a response event.
      IntPtr hPdu = SnmpAPI.SnmpCreatePdu(mhSnmp, (int)SNMPAPI_PDU.SNMP_PDU_SET, 0, 0, 0, pVbl);

      SMIOCTETS community = new SMIOCTETS();
      community.size = (uint)WriteCommunity.Length;
      community.octets = Marshal.StringToHGlobalAnsi(WriteCommunity);
      IntPtr hContext = SnmpAPI.SnmpStrToContext(mhSnmp, ref community);

      try
      {
        SNMPAPI_STATUS ret = SnmpAPI.SnmpSendMsg(mhSnmp, hSource, hDest, hContext, hPdu);
        if (ret == SNMPAPI_STATUS.SNMPAPI_FAILURE)
        {
          throw new Exception("SnmpSendMsg() returns SNMPAPI_FAILURE.");
        }
      }
      finally
      {
        SnmpAPI.SnmpFreeEntity(hSource);
        SnmpAPI.SnmpFreeEntity(hDest);
        SnmpAPI.SnmpFreePdu(hPdu);
        SnmpAPI.SnmpFreeContext(hContext);
        SnmpAPI.SnmpFreeVbl(pVbl);
        SnmpAPI.SnmpFreeDescriptor((int)SNMPAPI_SYNTAX.SNMP_SYNTAX_OID, ref pVar);
        Marshal.FreeHGlobal(community.octets);
      }
    }

    public virtual void SetString(string VariableOID, string Value)
    {
      CheckInit(true);

      IntPtr hSource = SnmpAPI.SnmpStrToEntity(mhSnmp, (SourceDeviceIP).ToString());
      IntPtr hDest = SnmpAPI.SnmpStrToEntity(mhSnmp, DestDeviceAddress.ToString());
      SMIOID pVar = StringToOid(VariableOID);
      SMIVALUE pVal = new SMIVALUE();
      SMIOCTETS stringOct = new SMIOCTETS();
      // size is the number of characters, which matches the ANSI byte count for single-byte text.
      stringOct.size = (uint)Value.Length;
      stringOct.octets = Marshal.StringToHGlobalAnsi(Value);
      pVal.type = SNMPAPI_SYNTAX.SNMP_SYNTAX_OCTETS;
      pVal.val.str = stringOct;
      IntPtr pVbl = SnmpAPI.SnmpCreateVbl(mhSnmp, ref pVar, ref pVal);
      IntPtr hPdu = SnmpAPI.SnmpCreatePdu(mhSnmp, (int)SNMPAPI_PDU.SNMP_PDU_SET, 0, 0, 0, pVbl);

      SMIOCTETS community = new SMIOCTETS();
      community.size = (uint)WriteCommunity.Length;
      community.octets = Marshal.StringToHGlobalAnsi(WriteCommunity);
      IntPtr hContext = SnmpAPI.SnmpStrToContext(mhSnmp, ref community);

      try
      {
        SNMPAPI_STATUS ret = SnmpAPI.SnmpSendMsg(mhSnmp, hSource, hDest, hContext, hPdu);
        if (ret == SNMPAPI_STATUS.SNMPAPI_FAILURE)
        {
          throw new Exception("SnmpSendMsg() returns SNMPAPI_FAILURE.");
        }
      }
      finally
      {
        SnmpAPI.SnmpFreeEntity(hSource);
        SnmpAPI.SnmpFreeEntity(hDest);
        SnmpAPI.SnmpFreePdu(hPdu);
        SnmpAPI.SnmpFreeContext(hContext);
        SnmpAPI.SnmpFreeVbl(pVbl);
        SnmpAPI.SnmpFreeDescriptor((int)SNMPAPI_SYNTAX.SNMP_SYNTAX_OID, ref pVar);
        Marshal.FreeHGlobal(stringOct.octets);
        Marshal.FreeHGlobal(community.octets);
      }
    }

    public virtual void SetBytes(string VariableOID, byte[] Value)
    {
      CheckInit(true);

      IntPtr hSource = SnmpAPI.SnmpStrToEntity(mhSnmp, (SourceDeviceIP).ToString());
      IntPtr hDest = SnmpAPI.SnmpStrToEntity(mhSnmp, DestDeviceAddress.ToString());
      SMIOID pVar = StringToOid(VariableOID);
      SMIVALUE pVal = new SMIVALUE();
      SMIOCTETS octets = new SMIOCTETS();
      octets.size = (uint)Value.Length;
      // The bytes are copied into unmanaged memory, because the octet descriptor must point
      // outside the managed heap while the PDU is built and sent.
      octets.octets = Marshal.AllocHGlobal(Value.Length);
      Marshal.Copy(Value, 0, octets.octets, Value.Length);
      pVal.type = SNMPAPI_SYNTAX.SNMP_SYNTAX_OCTETS;
      pVal.val.str = octets;
      IntPtr pVbl = SnmpAPI.SnmpCreateVbl(mhSnmp, ref pVar, ref pVal);
      IntPtr hPdu = SnmpAPI.SnmpCreatePdu(mhSnmp, (int)SNMPAPI_PDU.SNMP_PDU_SET, 0, 0, 0, pVbl);

      SMIOCTETS community = new SMIOCTETS();
      community.size = (uint)WriteCommunity.Length;
      community.octets = Marshal.StringToHGlobalAnsi(WriteCommunity);
      IntPtr hContext = SnmpAPI.SnmpStrToContext(mhSnmp, ref community);

      try
      {
        SNMPAPI_STATUS ret = SnmpAPI.SnmpSendMsg(mhSnmp, hSource, hDest, hContext, hPdu);
        if (ret == SNMPAPI_STATUS.SNMPAPI_FAILURE)
        {
          throw new Exception("SnmpSendMsg() returns SNMPAPI_FAILURE.");
        }
      }
      finally
      {
        SnmpAPI.SnmpFreeEntity(hSource);
        SnmpAPI.SnmpFreeEntity(hDest);
        SnmpAPI.SnmpFreePdu(hPdu);
        SnmpAPI.SnmpFreeContext(hContext);
        SnmpAPI.SnmpFreeVbl(pVbl);
        SnmpAPI.SnmpFreeDescriptor((int)SNMPAPI_SYNTAX.SNMP_SYNTAX_OID, ref pVar);
        Marshal.FreeHGlobal(octets.octets);
        Marshal.FreeHGlobal(community.octets);
      }
    }

    public virtual void SetOID(string VariableOID, string Value)
    {
      CheckInit(true);

      IntPtr hSource = SnmpAPI.SnmpStrToEntity(mhSnmp, (SourceDeviceIP).ToString());
      IntPtr hDest = SnmpAPI.SnmpStrToEntity(mhSnmp, DestDeviceAddress.ToString());
      SMIOID pVar = StringToOid(VariableOID);
      SMIVALUE pVal = new SMIVALUE();
      // Both the target OID and the value OID are parsed, and both descriptors are released in the
      // finally block.
      SMIOID valueOid = StringToOid(Value);
      pVal.type = SNMPAPI_SYNTAX.SNMP_SYNTAX_OID;
      pVal.val.oid = valueOid;
      IntPtr pVbl = SnmpAPI.SnmpCreateVbl(mhSnmp, ref pVar, ref pVal);
      IntPtr hPdu = SnmpAPI.SnmpCreatePdu(mhSnmp, (int)SNMPAPI_PDU.SNMP_PDU_SET, 0, 0, 0, pVbl);

      SMIOCTETS community = new SMIOCTETS();
      community.size = (uint)WriteCommunity.Length;
      community.octets = Marshal.StringToHGlobalAnsi(WriteCommunity);
      IntPtr hContext = SnmpAPI.SnmpStrToContext(mhSnmp, ref community);

      try
      {
        SNMPAPI_STATUS ret = SnmpAPI.SnmpSendMsg(mhSnmp, hSource, hDest, hContext, hPdu);
        if (ret == SNMPAPI_STATUS.SNMPAPI_FAILURE)
        {
          throw new Exception("SnmpSendMsg() returns SNMPAPI_FAILURE.");
        }
      }
      finally
      {
        SnmpAPI.SnmpFreeEntity(hSource);
        SnmpAPI.SnmpFreeEntity(hDest);
        SnmpAPI.SnmpFreePdu(hPdu);
        SnmpAPI.SnmpFreeContext(hContext);
        SnmpAPI.SnmpFreeVbl(pVbl);
        SnmpAPI.SnmpFreeDescriptor((int)SNMPAPI_SYNTAX.SNMP_SYNTAX_OID, ref pVar);
        SnmpAPI.SnmpFreeDescriptor((int)SNMPAPI_SYNTAX.SNMP_SYNTAX_OID, ref valueOid);
        Marshal.FreeHGlobal(community.octets);
      }
    }

    protected void SendGetRequest(string VariableOID, bool UseGetNext)
    {
      CheckInit(true);

      IntPtr hSource = SnmpAPI.SnmpStrToEntity(mhSnmp, (SourceDeviceIP).ToString());
      IntPtr hDest = SnmpAPI.SnmpStrToEntity(mhSnmp, DestDeviceAddress.ToString());
      SMIOID pVar = StringToOid(VariableOID);
      SMIVALUE pVal = new SMIVALUE();
      // A GET or GETNEXT carries a NULL value for the requested OID; the agent's answer comes back
      // through the callback and the response event.
      pVal.type = SNMPAPI_SYNTAX.SNMP_SYNTAX_NULL;
      pVal.val.empty = 0;
      IntPtr pVbl = SnmpAPI.SnmpCreateVbl(mhSnmp, ref pVar, ref pVal);
      IntPtr hPdu = SnmpAPI.SnmpCreatePdu(mhSnmp, (int)(UseGetNext ? SNMPAPI_PDU.SNMP_PDU_GETNEXT : SNMPAPI_PDU.SNMP_PDU_GET), 0, 0, 0, pVbl);

      SMIOCTETS community = new SMIOCTETS();
      community.size = (uint)WriteCommunity.Length;
      community.octets = Marshal.StringToHGlobalAnsi(WriteCommunity);
      IntPtr hContext = SnmpAPI.SnmpStrToContext(mhSnmp, ref community);
      try
      {
        SNMPAPI_STATUS ret = SnmpAPI.SnmpSendMsg(mhSnmp, hSource, hDest, hContext, hPdu);
        if (ret == SNMPAPI_STATUS.SNMPAPI_FAILURE)
        {
          throw new Exception("SnmpSendMsg() returns SNMPAPI_FAILURE.");
        }
      }
      finally
      {
        SnmpAPI.SnmpFreeEntity(hSource);
        SnmpAPI.SnmpFreeEntity(hDest);
        SnmpAPI.SnmpFreePdu(hPdu);
        SnmpAPI.SnmpFreeContext(hContext);
        SnmpAPI.SnmpFreeVbl(pVbl);
        SnmpAPI.SnmpFreeDescriptor((int)SNMPAPI_SYNTAX.SNMP_SYNTAX_OID, ref pVar);
        Marshal.FreeHGlobal(community.octets);
      }
    }

    /// <summary>
    /// Sends an SNMPv2 trap to the current target. Unlike the request methods it does not call
    /// CheckInit, so the session must already be started.
    /// </summary>
    public void SendTrapV2(int requestId, SnmpVblBuilder vblBuilder)
    {
      var hDest = SnmpAPI.SnmpStrToEntity(mhSnmp, DestDeviceAddress.ToString());

      try
      {
        SendMessage(requestId, SourceDeviceIP.ToString(), hDest, SNMPAPI_PDU.SNMP_PDU_TRAP, vblBuilder);
      }
      finally
      {
        if (hDest != IntPtr.Zero)
        {
          SnmpAPI.SnmpFreeEntity(hDest);
        }
      }
    }

    /// <summary>
    /// destinationIp is an entity handle that stays owned by the caller; SendMessage uses it but
    /// does not free it.
    /// </summary>
    public void SendResponse(int requestId, string sourceIp, IntPtr destinationIp, SnmpVblBuilder vblBuilder)
    {
      SendMessage(requestId, sourceIp, destinationIp, SNMPAPI_PDU.SNMP_PDU_RESPONSE, vblBuilder);
    }

    public void SendResponse(int requestId, string sourceIp, IntPtr destinationIp, SnmpVblBuilder vblBuilder, int status)
    {
      SendMessage(requestId, sourceIp, destinationIp, SNMPAPI_PDU.SNMP_PDU_RESPONSE, vblBuilder, status);
    }

    /// <summary>
    /// Shared send path for traps and responses: the varbind list comes from the builder, and
    /// requestId, status and index go into the PDU unchanged.
    /// </summary>
    private void SendMessage(
      int requestId,
      string sourceIp,
      IntPtr destinationIp,
      SNMPAPI_PDU type,
      SnmpVblBuilder vblBuilder,
      int status = 0,
      int index = 0)
    {
      var hSource = SnmpAPI.SnmpStrToEntity(mhSnmp, sourceIp);
      var pVbl = vblBuilder.CreateVblHandle(mhSnmp);
      var hPdu = SnmpAPI.SnmpCreatePdu(mhSnmp, (int)type, requestId, status, index, pVbl);

      SMIOCTETS community = new SMIOCTETS();
      community.size = (uint)WriteCommunity.Length;
      community.octets = Marshal.StringToHGlobalAnsi(WriteCommunity);
      var hContext = SnmpAPI.SnmpStrToContext(mhSnmp, ref community);

      try
      {
        SNMPAPI_STATUS ret = SnmpAPI.SnmpSendMsg(mhSnmp, hSource, destinationIp, hContext, hPdu);
        if (ret == SNMPAPI_STATUS.SNMPAPI_FAILURE)
        {
          var error = SnmpAPI.SnmpGetLastError(mhSnmp);
          // The library's last error for this session is added to the message, so the caller can
          // tell why the send failed.
          throw new Exception("'SnmpSendMsg' method returns SNMP API status: " + error);
        }
      }
      finally
      {
        SnmpAPI.SnmpFreeEntity(hSource);
        SnmpAPI.SnmpFreePdu(hPdu);
        SnmpAPI.SnmpFreeContext(hContext);
        Marshal.FreeHGlobal(community.octets);
      }
    }

    /// <summary>
    /// The target is checked before the started flag, so an instance with neither reports the
    /// missing target first.
    /// </summary>
    protected void CheckInit(bool CheckTarget)
    {
      if (CheckTarget)
      {
        if (!DestDeviceAddress.IsIPValid(NetworkDeviceAddress.enuIPValidMode.notempty))
        {
          throw new Exception("No target defined. Possibly DNS error (or no target set by SetTarget() or the constructor).");
        }
      }

      if (!mbStarted)
      {
        throw new Exception("Call Start() first.");
      }
    }

    /// <summary>
    /// Returns an ArrayList of boxed TKeyValue items in varbind order. If the count cannot be read
    /// the list is empty, and conversion stops at the first entry that cannot be fetched.
    /// </summary>
    protected ArrayList VblToArrayList(IntPtr vbl)
    {
      int iCount = 0;
      ArrayList Response = new ArrayList();
      SMIOID pSnmpOid = new SMIOID();
      SMIVALUE pSnmpVal = new SMIVALUE();

      // Get vbl count.

      SNMPAPI_STATUS internalCount = SnmpAPI.SnmpCountVbl(vbl);
      if (internalCount != SNMPAPI_STATUS.SNMPAPI_FAILURE)
      {
        iCount = (int)internalCount;
      }

      // Convert vbl to list.

      Response.Capacity = iCount;

      // Varbind indexes in WinSNMP start at 1, so the loop runs from 1 to the count inclusive.
      for (int iCtr = 1; iCtr <= iCount; iCtr++)
      {
        internalCount = SnmpAPI.SnmpGetVb(vbl, iCtr, ref pSnmpOid, ref pSnmpVal);
        if (internalCount != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
        {
          break;
        }

        string key = OidToString(ref pSnmpOid);
        string value = VbToString(ref pSnmpVal);
        // An entry whose OID cannot be rendered is left out, while its value has still been
        // converted and its descriptor freed.
        if (key != null)
        {
          TKeyValue keyValue = new TKeyValue() { Key = key, Value = value };
          Response.Add(keyValue);
        }
      }
      return Response;
    }

    /// <summary>
    /// Renders the OID into mOTSBuffer and always frees the OID descriptor afterwards, so the
    /// caller must not use oid again; it returns null when conversion fails or throws.
    /// </summary>
    protected string OidToString(ref SMIOID oid)
    {
      string Response = null;

      try
      {
        SNMPAPI_STATUS ret = SnmpAPI.SnmpOidToStr(ref oid, GlobalDataBufferSize, mOTSBuffer);
        if (ret != SNMPAPI_STATUS.SNMPAPI_FAILURE)
        {
          Response = Marshal.PtrToStringAnsi(mOTSBuffer);
        }
        SnmpAPI.SnmpFreeDescriptor((int)SNMPAPI_SYNTAX.SNMP_SYNTAX_OID, ref oid);
      }
      catch
      {
      }

      return Response;
    }

    /// <summary>
    /// The caller owns the returned descriptor and must release it with SnmpFreeDescriptor, as the
    /// send methods do in their finally blocks.
    /// </summary>
    internal static SMIOID StringToOid(string OIDString)
    {
      SMIOID response = new SMIOID();
      try
      {
        SNMPAPI_STATUS ret = SnmpAPI.SnmpStrToOid(OIDString, ref response);
        if (ret == SNMPAPI_STATUS.SNMPAPI_FAILURE)
        {
          throw new Exception("SnmpStrToOid() returns SNMPAPI_FAILURE.");
        }
      }
      catch
      {
        // Every failure, the SNMPAPI_FAILURE case included, is replaced by this generic exception,
        // and the original exception is not attached.
        throw new Exception("StringToOid Exception");
      }
      return response;
    }

    /// <summary>
    /// Renders one value as text and frees any octet or OID data it holds. An unlisted syntax, or
    /// an octet value of length 0, yields an empty string.
    /// </summary>
    protected string VbToString(ref SMIVALUE sval)
    {
      string strVal = "";
      IPAddress ip;

      switch (sval.type)
      {
        case SNMPAPI_SYNTAX.SNMP_SYNTAX_INT:
          strVal = sval.val.sNumber.ToString();
          break;
        case SNMPAPI_SYNTAX.SNMP_SYNTAX_CNTR32:
        case SNMPAPI_SYNTAX.SNMP_SYNTAX_GAUGE32:
        case SNMPAPI_SYNTAX.SNMP_SYNTAX_UINT32:
          strVal = sval.val.uNumber.ToString();
          break;
        case SNMPAPI_SYNTAX.SNMP_SYNTAX_TIMETICKS:
          // For example 12345 ticks give 123450 ms, which TimeSpan prints as "00:02:03.4500000";
          // cutting four characters leaves "00:02:03.450". Whole seconds such as 100 ticks print
          // "00:00:01" with no dot and stay unchanged.
          strVal = TimeSpan.FromMilliseconds(sval.val.uNumber * 10UL).ToString(); // TimeTicks are a measuring unit of 10 ms
          if (strVal.Contains("."))
            strVal = strVal.Substring(0, strVal.Length - 4); // remove sub-millisecond digits
          break;
        case SNMPAPI_SYNTAX.SNMP_SYNTAX_CNTR64:
          strVal = sval.val.hNumber.ToString();
          break;
        case SNMPAPI_SYNTAX.SNMP_SYNTAX_BITS:
        case SNMPAPI_SYNTAX.SNMP_SYNTAX_OPAQUE:
          {
            // A control byte anywhere except a single trailing zero makes the value be shown as
            // Base64; otherwise it is read as ANSI text of the full size, trailing zero included.
            if (sval.val.str.size > 0)
            {
              int iCtr;
              byte[] pBuf = new byte[sval.val.str.size];
              Marshal.Copy(sval.val.str.octets, pBuf, 0, (int)sval.val.str.size);
              for (iCtr = 0; iCtr < pBuf.Length; iCtr++)
              {
                if (char.IsControl((char)pBuf[iCtr]))
                {
                  if (iCtr < pBuf.Length - 1 || pBuf[iCtr] != 0)
                  {
                    strVal = Convert.ToBase64String(pBuf, 0, pBuf.Length);
                    break;
                  }
                }
              }
              if (iCtr == pBuf.Length)
              {
                strVal = Marshal.PtrToStringAnsi(sval.val.str.octets, (int)sval.val.str.size);
              }
              SnmpAPI.SnmpFreeDescriptor((int)sval.type, ref sval.val.str);
            }
            break;
          }
        case SNMPAPI_SYNTAX.SNMP_SYNTAX_OCTETS:
          {
            if (sval.val.str.size > 0)
            {
              int iCtr;
              byte[] pBuf = new byte[sval.val.str.size];
              Marshal.Copy(sval.val.str.octets, pBuf, 0, (int)sval.val.str.size);
              for (iCtr = 0; iCtr < pBuf.Length; iCtr++)
              {
                if (char.IsControl((char)pBuf[iCtr]))
                {
                  // Binary octets become "0x" followed by each byte as two hex digits and a space,
                  // so the bytes 01 41 give "0x01 41 ". The break leaves iCtr below the length,
                  // which skips the text conversion.
                  if (iCtr < pBuf.Length - 1 || pBuf[iCtr] != 0)
                  {
                    StringBuilder strBuf = new StringBuilder("0x");
                    foreach (byte b in pBuf)
                    {
                      strBuf.AppendFormat("{0:x2} ", b);
                    }
                    strVal = strBuf.ToString();
                    break;
                  }
                }
              }
              if (iCtr == pBuf.Length)
              {
                strVal = Marshal.PtrToStringAnsi(sval.val.str.octets, (int)sval.val.str.size);
              }
              SnmpAPI.SnmpFreeDescriptor((int)sval.type, ref sval.val.str);
            }
            break;
          }
        case SNMPAPI_SYNTAX.SNMP_SYNTAX_IPADDR:
        case SNMPAPI_SYNTAX.SNMP_SYNTAX_NSAPADDR:
          ip = new IPAddress((uint)(int)Marshal.ReadIntPtr(sval.val.str.octets));
          strVal = ip.ToString();
          SnmpAPI.SnmpFreeDescriptor((int)sval.type, ref sval.val.str);
          break;
        case SNMPAPI_SYNTAX.SNMP_SYNTAX_OID:
          // OidToString also frees this OID descriptor, so no further free is needed here.
          strVal = OidToString(ref sval.val.oid);
          break;
        case SNMPAPI_SYNTAX.SNMP_SYNTAX_NULL:
        case SNMPAPI_SYNTAX.SNMP_SYNTAX_NOSUCHINSTANCE:
        case SNMPAPI_SYNTAX.SNMP_SYNTAX_NOSUCHOBJECT:
        case SNMPAPI_SYNTAX.SNMP_SYNTAX_ENDOFMIBVIEW:
          // Empty values and the SNMPv2 exception values all show up as the same text, so callers
          // cannot tell them apart from the string alone.
          strVal = "(null)";
          break;
      }

      return strVal;
    }
  }
}
