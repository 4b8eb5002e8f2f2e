using Ixdalin.Vms.Snmp.wsnmp32DLL;
using log4net;
using System;
using System.Net;
using System.Runtime.InteropServices;

namespace Ixdalin.Vms.Snmp.SnmpEngine
{
    /// <summary>
    /// Events related SNMP messages
    /// </summary>
    public class SnmpAgentEngine : SnmpEngine
    {
        #region Constants

        private const ushort DefaultAgentPort = 161;

        private static readonly ILog Logger = LogManager.GetLogger(typeof(SnmpAgentEngine));

        #endregion Constants

        #region Fields

        private IntPtr agentIp;

        #endregion Fields

        #region Events

        public event EventHandler<SnmpAgentMessageEventArgs> SnmpGetRequest;
        #endregion Events

        #region Initialization

        public SnmpAgentEngine(string writeCommunity, ushort agentPort)
        {
            WriteCommunity = writeCommunity;
            // Port 0 means the standard agent port 161.
            AgentPort = agentPort == 0 ? DefaultAgentPort : agentPort;
            AgentIp = IPAddress.Any.ToString();
        }

        #endregion Initialization

        #region Properties

        #region Engine

        /// <summary>
        /// Gets Agent port.
        /// </summary>
        public ushort AgentPort { get; private set; }

        /// <summary>
        /// Gets Agent IP address.
        /// </summary>
        public string AgentIp { get; private set; }

        #endregion Engine

        #endregion Properties

        #region Methods

        #region Engine

        /// <summary>
        /// Starts the engine and begins listening on the agent port.
        /// </summary>
        public override void Start()
        {
            base.Start();
            // Listening needs the session handle mhSnmp, so the base engine starts first.
            SnmpStartListen();
        }

        /// <summary>
        /// Stops listening on the agent port and stops the engine.
        /// </summary>
        public override void Stop()
        {
            if (!mbStarted)
                return;

            // Listening is turned off while agentIp is still held. If this throws, base.Stop is
            // skipped and the engine stays marked started.
            SnmpStopListen();
            base.Stop();
            mbStarted = false;
        }

        /// <summary>
        /// A usual call back function.
        /// </summary>
        /// <param name="session">Snmp session handle.</param>
        /// <param name="hwnd">Window handle.</param>
        /// <param name="msg">Message identifier.</param>
        /// <param name="wparam">(word parameter) Message parameter.</param>
        /// <param name="lparam">(long parameter) Message parameter.</param>
        /// <param name="data">Pointer to the callback data.</param>
        /// <returns>
        /// SNMPAPI_SUCCESS -- data received.
        /// </returns>
        protected override SNMPAPI_STATUS SnmpCallback(IntPtr session, IntPtr hwnd, int msg, uint wparam, uint lparam, IntPtr data)
        {
            IntPtr ptrBinding = IntPtr.Zero;
            IntPtr ptrEntity = IntPtr.Zero;
            IntPtr ptrContext = IntPtr.Zero;
            IntPtr ptrPDUData = IntPtr.Zero;

            try
            {
                // Reading data from session 
                IntPtr hEntity;
                SNMPAPI_STATUS status = SnmpAPI.SnmpRecvMsg(session, out hEntity, out ptrEntity, out ptrContext, out ptrPDUData);
                ProcessMethodExecutionResult(status, "SnmpRecvMsg");

                // The source handle belongs to this message from here on, and the finally block
                // below does not free it.
                SnmpAgentMessage snmpMessage = new SnmpAgentMessage(hEntity);

                // Retrieving in a form of a text from an SNMP entity handle received from callback function.
                status = SnmpAPI.SnmpEntityToStr(ptrEntity, GlobalDataBufferSize, mOTSBuffer);
                if (status == SNMPAPI_STATUS.SNMPAPI_SUCCESS)
                    snmpMessage.destination = Marshal.PtrToStringAnsi(mOTSBuffer);

                // The shared mOTSBuffer is overwritten here, so the destination text must already
                // have been copied out.
                status = SnmpAPI.SnmpEntityToStr(hEntity, GlobalDataBufferSize, mOTSBuffer);
                if (status != SNMPAPI_STATUS.SNMPAPI_FAILURE)
                    snmpMessage.source = Marshal.PtrToStringAnsi(mOTSBuffer);

                status = SnmpAPI.SnmpGetPduData(ptrPDUData, out snmpMessage.type, out snmpMessage.id, out snmpMessage.status, out snmpMessage.index, out ptrBinding);
                if (status == SNMPAPI_STATUS.SNMPAPI_FAILURE)
                {
                    // Free the source handle before the status check below throws.
                    snmpMessage.Dispose();
                }
                ProcessMethodExecutionResult(status, "SnmpGetPduData");

                if (snmpMessage.type == (uint)PDUTypes.SNMPAPI_GETREQUEST_TAG || 
                    snmpMessage.type == (uint)PDUTypes.SNMPAPI_GETNEXTREQUEST_TAG || 
                    snmpMessage.type == (uint)PDUTypes.SNMPAPI_GETBULKREQUEST_TAG)
                {
                    // For get requests the message is not disposed here. It passes, with its
                    // source handle, to the event handlers.
                    snmpMessage.parameterlist = VblToArrayList(ptrBinding);

                    // The SNMP message was sent by external source.
                    OnSnmpGetRequest(snmpMessage);
                }
                else
                {
                    // Other PDU types are dropped and their source handle is freed at once.
                    snmpMessage.Dispose();
                }
            }
            catch (InvalidOperationException e)
            {
                // Only InvalidOperationException, as raised by ProcessMethodExecutionResult, is
                // caught and logged. Other exceptions leave the callback.
                if (Logger.IsErrorEnabled)
                    Logger.Error("Error occurred while SNMP message receiving: " + e.Message);
            }
            finally
            {
                // The destination entity, context, PDU and varbind list are freed on every path,
                // including failures part-way through.
                SnmpAPI.SnmpFreeEntity(ptrEntity);
                SnmpAPI.SnmpFreeContext(ptrContext);
                SnmpAPI.SnmpFreePdu(ptrPDUData);
                SnmpAPI.SnmpFreeVbl(ptrBinding);
            }

            // Success is returned even when the message could not be read or parsed.
            return SNMPAPI_STATUS.SNMPAPI_SUCCESS;
        }

        #endregion Engine

        #region Dispose

        /// <summary>
        /// Frees unmanaged resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; false to release only unmanaged resources
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // agentIp is freed only once, and before Start it is still zero.
            if (!Disposed)
                SnmpAPI.SnmpFreeEntity(agentIp);

            base.Dispose(disposing);
        }

        #endregion Dispose

        #region Helpers

        #region Snmp Listen

        /// <summary>
        /// Starts listen Snmp port to catch incoming messages
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Is thrown when an error occurred 
        /// while retrieving last error from Snmp API.</exception>
        private void SnmpStartListen()
        {
            // Create an entity handle to be used while sending.
            agentIp = SnmpAPI.SnmpStrToEntity(mhSnmp, AgentIp);
            SNMPAPI_STATUS status = SnmpAPI.SnmpSetPort(agentIp, AgentPort);
            ProcessMethodExecutionResult(status, "SnmpSetPort");

            // Start listening to the port.
            status = SnmpAPI.SnmpListen(agentIp, SNMPAPI_RETRANSMIT.SNMPAPI_ON);
            ProcessMethodExecutionResult(status, "SnmpListen");
        }

        /// <summary>
        /// Stops listen Snmp port to catch incoming messages.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Is thrown when an error occurred 
        /// while retrieving last error from Snmp API.</exception>
        private void SnmpStopListen()
        {
            // Stop listening to the port.
            SNMPAPI_STATUS status = SnmpAPI.SnmpListen(agentIp, SNMPAPI_RETRANSMIT.SNMPAPI_OFF);
            ProcessMethodExecutionResult(status, "SnmpListen");
        }

        #endregion Snmp Listen

        #region Events Raise

        /// <summary>
        /// Fires agent get requests event.
        /// </summary>
        /// <param name="agentMessage">agent get request message to be processed.</param>
        private void OnSnmpGetRequest(SnmpAgentMessage agentMessage)
        {
            if (SnmpGetRequest != null)
                SnmpGetRequest(this, new SnmpAgentMessageEventArgs(agentMessage));
        }

        #endregion Events Raise

        /// <summary>
        /// Turns any non-success status into an InvalidOperationException carrying the session's
        /// last error, which the callback's catch relies on.
        /// </summary>
        private void ProcessMethodExecutionResult(SNMPAPI_STATUS status, string methodName)
        {
            if (status != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
            {
                SNMPAPI_STATUS errorStatus = SnmpAPI.SnmpGetLastError(mhSnmp);
                throw new InvalidOperationException(string.Format(
                    "Error occurred while '{0}' execution. SNMP API ERROR STATUS: {1}", methodName, errorStatus));
            }
        }

        #endregion Helpers

        #endregion Methods
    }
}
