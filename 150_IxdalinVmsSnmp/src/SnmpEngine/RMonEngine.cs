/*
 * Turns incoming SNMP traps into RMON alarm events. Start runs the base engine start and then the
 * registration step, while Stop unregisters before the base stop. OnSnmpMessage scans a trap's
 * variable bindings for the trap type, the alarm variable and the alarm index. A trap with an
 * alarm variable is raised as an RMonAlarm through OnRMonAlarmHandler, and any other trap is
 * passed on as a generic SnmpTrap.
 */
using log4net;
using System;
using System.Runtime.InteropServices;
using Ixdalin.Vms.Snmp.wsnmp32DLL;

namespace Ixdalin.Vms.Snmp.SnmpEngine
{
    [Serializable]
    public class RMonAlarm : object
    {
        public System.Net.IPAddress sender;
        public RMonValuePosition valuePosition;
        public uint alarmID;
        public String valueOID;

        /// <summary>
        /// IPAddress.Parse throws a FormatException when the message source is not a plain IP
        /// address string, so such a message yields no alarm object.
        /// </summary>
        public RMonAlarm(SnmpMessage msg, uint AlarmID, String ValueOID, RMonValuePosition ValuePosition)
        {
            sender = System.Net.IPAddress.Parse(msg.source);
            alarmID = AlarmID;
            valueOID = ValueOID;
            valuePosition = ValuePosition;
        }
    }

    /// <summary>
    /// Engine to process external SNMP trap information.
    /// </summary>
    public class RMonEngine : SnmpEngine
    {
        /// <summary>
        /// RMON alarm handler definition.
        /// </summary>
        /// <param name="rmonAlarm">Received RMON alarm.</param>
        public delegate void dlgRMonAlarmHandler(RMonAlarm rmonAlarm);

        /// <summary>
        /// Occurs when an RMON alarm is received.
        /// </summary>
        public event dlgRMonAlarmHandler OnRMonAlarmHandler;

        /// <summary>Used to log errors to Logging system.</summary>
        private ILog logger;

        /// <summary>
        /// Raises OnRMonAlarmHandler.
        /// </summary>
        /// <param name="rmonAlarm">Received RMON alarm.</param>
        private void FireRMonAlarm(RMonAlarm rmonAlarm)
        {
            // With no subscriber the alarm is dropped silently.
            if (OnRMonAlarmHandler != null)
                OnRMonAlarmHandler(rmonAlarm);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RMonEngine"/> class.
        /// </summary>
        public RMonEngine()
        {
            logger = LogManager.GetLogger(typeof(RMonEngine));
        }

        /// <summary>
        /// See <see cref="SnmpEngine.Start()"/> for more information.
        /// </summary>
        public override void Start()
        {
            base.Start();
            // Registration follows base.Start; if it throws, the base engine is left started.
            SnmpRegister(mcsSnmpTrapRMonAlarm);
        }

        /// <summary>
        /// See <see cref="SnmpEngine.Stop()"/> for more information.
        /// </summary>
        public override void Stop()
        {
            // Stopping an engine that is not started does nothing.
            if (!mbStarted)
                return;

            // A failed unregister throws before base.Stop, which leaves mbStarted true so Stop can
            // be called again.
            SNMPAPI_STATUS status = SnmpAPI.SnmpRegister(mhSnmp, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, (uint)SNMPAPI_REQ.SNMPAPI_UNREQUEST);
            if (status != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
                throw new Exception("Snmp Initialization Error");

            base.Stop();
            mbStarted = false;
        }

        /// <summary>
        /// See <see cref="SnmpEngine.OnSnmpMessage(SnmpMessage)"/> for more information.
        /// </summary>
        protected override void OnSnmpMessage(SnmpMessage Msg)
        {
            //  Set     pdu-type      RequestId ErrorIndex VarbindList
            //  Trap    pdu-type      ErrorIndex ErrorIndex Time
            if (logger.IsDebugEnabled)
                logger.Debug("RMon msg received: " + Msg);
            // Only trap PDUs are handled; every other message type is ignored.
            if (Msg.type == (uint)PDUTypes.SNMPAPI_TRAP_TAG)
            {
                // Without a recognised rising or falling trap type, bRising stays false and the
                // alarm is reported as Normal.
                bool bRising = false;
                String valueOID = "";
                uint alarmIndex = 0;
                foreach (TKeyValue kv in Msg.parameterlist)
                {
                    if (kv.Key == SnmpConstants.mcsSnmpTrapType)
                    {
                        if (kv.Value == mcsSnmpTrapRMonRising)
                            bRising = true;
                        else if (kv.Value == mcsSnmpTrapRMonFalling)
                            bRising = false;
                        continue;
                    }
                    else if (kv.Key.Length >= RMON_alarmVariable.Length &&
                        kv.Key.Substring(0, RMON_alarmVariable.Length) == RMON_alarmVariable)
                    {
                        // Keys are matched by prefix: for example, 1.3.6.1.2.1.16.3.1.1.3.7 starts
                        // with RMON_alarmVariable, so its value is taken as the OID of the watched
                        // variable.
                        valueOID = kv.Value;
                        // Leaving the loop here means a trap type or alarm index placed after the
                        // alarm variable is never read, and alarmIndex then stays 0.
                        break;
                    }
                    else if (kv.Key.Length >= RMON_alarmIndex.Length &&
                        kv.Key.Substring(0, RMON_alarmIndex.Length) == RMON_alarmIndex)
                    {
                        try
                        {
                            alarmIndex = uint.Parse(kv.Value);
                        }
                        catch
                        {
                            // An index that is missing or is not a valid uint both leave 0, so the
                            // two cases cannot be told apart.
                            alarmIndex = 0;
                        }
                    }
                }

                if (valueOID != "")
                    FireRMonAlarm(new RMonAlarm(Msg, alarmIndex, valueOID, (bRising ? RMonValuePosition.Exceeded : RMonValuePosition.Normal)));
                else
                    FireSNMPTrap(new SnmpTrap(Msg));
            }
        }
        protected void SnmpRegister(string sOID)
        {
            char[] splitter = { '.' };
            string[] loids = sOID.Split(splitter);
            // The buffer holds one 32-bit word per OID component. For example, 1.3.6.1.2.1.16.0
            // splits into 8 parts, which gives 32 bytes written at offsets 0 to 28. UInt32.Parse
            // throws on an empty or non-numeric component.
            IntPtr ptrOid = Marshal.AllocHGlobal(loids.GetLength(0) * 4);
            try
            {
                int count = 0;
                foreach (string strOID in loids)
                {
                    Marshal.WriteInt32(ptrOid, count, (int)UInt32.Parse(strOID));
                    count += 4;
                }

                SMIOID smiOID = new SMIOID();
                smiOID.size = (uint)loids.GetLength(0);
                smiOID.dwords = ptrOid;

                IntPtr ptrSMIOID = Marshal.AllocHGlobal(Marshal.SizeOf(smiOID));
                try
                {
                    Marshal.StructureToPtr(smiOID, ptrSMIOID, true);

                    SNMPAPI_STATUS status = SnmpAPI.SnmpRegister(mhSnmp, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, (uint)SNMPAPI_REQ.SNMPAPI_REQUEST);

                    // A non-success status throws, and the finally blocks still free both
                    // unmanaged buffers.
                    if (status != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
                        throw new Exception("Snmp Initialization Error");
                }
                finally
                {
                    Marshal.FreeHGlobal(ptrSMIOID);
                }

            }
            finally
            {
                Marshal.FreeHGlobal(ptrOid);
            }
        }

        private const string RMON_Prefix = "1.3.6.1.2.1.16";

        private const string mcsSnmpTrapVCS = RMON_Prefix + ".0";
        private const string mcsSnmpTrapRMonAlarm = mcsSnmpTrapVCS;
        /// <summary>
        /// The rising and falling trap type values are 1.3.6.1.2.1.16.0.1 and 1.3.6.1.2.1.16.0.2.
        /// </summary>
        private const string mcsSnmpTrapRMonRising = mcsSnmpTrapRMonAlarm + ".1";
        private const string mcsSnmpTrapRMonFalling = mcsSnmpTrapRMonAlarm + ".2";

        private const string RMON_Event_Prefix = RMON_Prefix + ".3.1.1";
        /// <summary>
        /// The full values are 1.3.6.1.2.1.16.3.1.1.3 for the alarm variable and
        /// 1.3.6.1.2.1.16.3.1.1.1 for the alarm index; incoming keys only need to start with them.
        /// </summary>
        private const string RMON_alarmVariable = RMON_Event_Prefix + ".3";
        private const string RMON_alarmIndex = RMON_Event_Prefix + ".1";
    }
}
