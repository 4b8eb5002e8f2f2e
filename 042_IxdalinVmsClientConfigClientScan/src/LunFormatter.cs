/*
 * Singleton that drives LUN formatting on a VRM over RCP and turns replies and pushed indications
 * into events. Each request carries a 12-byte body naming the iSCSI address, target and LUN, and
 * goes through an RcpClient cached per connection string. Each new client is subscribed to the
 * format indication, so progress messages reach MessageCallback. A start request adds the LUN to
 * an in-memory list, and failures and a finished clear-span-header step remove it. Whether a LUN
 * was listed decides between STOPPED and FAILED for unlisted codes. One lock guards the client
 * maps and another guards the list.
 */
using System;
using System.Collections.Generic;
using System.Net;

using log4net;

using Vcs.RcpPlus;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.LunFormatting
{
    public class LunFormatter : ILunFormatter
    {
        #region Fields 
        
        /// <summary>
        /// Sole instance; the constructor is private, so GetInstance is the way callers obtain it.
        /// </summary>
        private static readonly LunFormatter instance = new LunFormatter();

        private static readonly ILog logger = LogManager.GetLogger(typeof(LunFormatter));

        private const string FeatureName = "LunFormat:";

        /// <summary>
        /// 60 * 1000, passed as the timeout to every sendRequest call.
        /// </summary>
        private const int RCP_REQUEST_TIMEOUT = 60 * 1000;

        /// <summary>
        /// Guards rcpClients and subscriberIds. CreateRcpClient takes this lock again while
        /// GetRcpClient already holds it, which works because C# locks are reentrant on the same
        /// thread.
        /// </summary>
        private readonly object syncRcp = new object();

        /// <summary>
        /// Clients keyed by the full connection string, so the same VRM reached with other
        /// credentials or another protocol gets its own client.
        /// </summary>
        private readonly IDictionary<string, RcpClient> rcpClients = new Dictionary<string, RcpClient>();

        /// <summary>
        /// Subscription id for each client, stored under the same key as in rcpClients so the
        /// finalizer can unsubscribe it.
        /// </summary>
        private readonly IDictionary<string, long> subscriberIds = new Dictionary<string, long>();

        /// <summary>
        /// LUNs treated as being formatted, each an iSCSI address, target and LUN triple; AddLun
        /// adds a triple only when FindLun does not find it.
        /// </summary>
        private readonly IList<LunFormatterInfo> lunList = new List<LunFormatterInfo>();

        private readonly object syncRoot = new object();

        #endregion

        #region Constructors

        private LunFormatter()
        {
        }

        #endregion

        #region Interface implementations

        #region ILunFormatter

        /// <summary>
        /// Registers the LUN before sending, so a failed start can find and remove it and
        /// IsInFormattingQueue is true at once. A zero reply status raises no event; later progress
        /// comes only from indications handled by MessageCallback.
        /// </summary>
        void ILunFormatter.StartFormattingAsynchronously(string protocol, string vrmIpAddress, string userName, string password, string iScsiIpAddress, int targetId, int lunId)
        {
            var rcpClient = GetRcpClient(protocol, vrmIpAddress, userName, password);            
            AddLun(iScsiIpAddress, targetId, lunId);

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("{0} start lun format.", FeatureName);
            }

            SendRequest(
                (OpCode)CommandCode.CONFIG_VRM_LUN_FORMAT_STRT, 
                rcpClient, 
                CallbackFormatStart, 
                iScsiIpAddress, 
                targetId, 
                lunId);
        }

        /// <summary>
        /// Leaves lunList untouched when sending; CallbackFormatState handles the reply and raises
        /// either the state-received or the state-failed event.
        /// </summary>
        void ILunFormatter.ReadLunFormattingStateAsynchronously(string protocol, string vrmIpAddress, string userName, string password, string iScsiIpAddress, int targetId, int lunId)
        {          
            var rcpClient = GetRcpClient(protocol, vrmIpAddress, userName, password);            
            SendRequest(
                (OpCode)CommandCode.CONFIG_VRM_LUN_FORMAT_STAT, 
                rcpClient, 
                CallbackFormatState, 
                iScsiIpAddress, 
                targetId, 
                lunId);
        }

        /// <summary>
        /// Only the iSCSI address, target and LUN are compared, and the protocol, VRM address and
        /// credentials are not used. A string that is not a valid IP address makes IPAddress.Parse
        /// throw.
        /// </summary>
        public bool IsInFormattingQueue(string protocol, string vrmIpAddress, string userName, string password, string iScsiIpAddress, int targetId, int lunId)
        {
            return FindLun(iScsiIpAddress, targetId, lunId);
        }
        
        #region Event firing

        /// <summary>
        /// The backing events are static, so subscriptions live on the type. The explicit interface
        /// accessors below forward to them, and the Fire methods pass the singleton as sender.
        /// </summary>
        private static event EventHandler<LunFormattingFailedArgs> formattingFailed;

        private static event EventHandler<LunFormattingArgs> formattingFinished;

        private static event EventHandler<LunFormattingRunningArgs> formattingRunning;

        private static event EventHandler<LunFormattingStateArgs> lunFormattingStateReceived;

        private static event EventHandler<LunFormattingFailedArgs> readLunFormattingStateFailed;

        event EventHandler<LunFormattingStateArgs> ILunFormatter.LunFormattingStateReceived
        {
            add
            {
                LunFormatter.lunFormattingStateReceived += value;
            }

            remove
            {
                LunFormatter.lunFormattingStateReceived -= value;
            }
        }

        event EventHandler<LunFormattingFailedArgs> ILunFormatter.LunFormattingStateFailed
        {
            add
            {
                readLunFormattingStateFailed += value;
            }

            remove
            {
                readLunFormattingStateFailed -= value;
            }
        }

        event EventHandler<LunFormattingFailedArgs> ILunFormatter.FormattingFailed
        {
            add
            {
                formattingFailed += value;
            }

            remove
            {
                formattingFailed -= value;
            }
        }

        event EventHandler<LunFormattingArgs> ILunFormatter.FormattingFinished
        {
            add
            {
                formattingFinished += value;
            }

            remove
            {
                formattingFinished -= value;
            }
        }

        event EventHandler<LunFormattingRunningArgs> ILunFormatter.FormattingRunning
        {
            add
            {
                formattingRunning += value;
            }

            remove
            {
                formattingRunning -= value;
            }
        }

        /// <summary>
        /// Each Fire method checks for subscribers before invoking, because invoking a null
        /// delegate would throw.
        /// </summary>
        private void FireFormattingFailed(LunFormattingFailedArgs e)
        {
            if (formattingFailed != null)
            {
                formattingFailed(this, e);
            }
        }

        private void FireFormattingFinished(LunFormattingArgs e)
        {
            if (formattingFinished != null)
            {
                formattingFinished(this, e);
            }
        }

        private void FireFormattingRunning(LunFormattingRunningArgs e)
        {
            if (formattingRunning != null)
            {
                formattingRunning(this, e);
            }
        }

        /// <summary>
        /// Takes object and casts it, so an argument that is not LunFormattingStateArgs throws
        /// InvalidCastException.
        /// </summary>
        private void FireLunFormattingStateReceived(object obj)
        {
            var e = (LunFormattingStateArgs)obj;
            if (lunFormattingStateReceived != null)
            {
                lunFormattingStateReceived(this, e);
            }
        }

        private void FireReadLunFormattingStateFailed(LunFormattingFailedArgs e)
        {
            if (readLunFormattingStateFailed != null)
            {
                readLunFormattingStateFailed(this, e);
            }
        }
        #endregion

        #endregion

        #endregion

        #region Destructors

        /// <summary>
        /// Unsubscribes every cached client from the format indication, using the id stored under
        /// that client's connection string.
        /// </summary>
        ~LunFormatter()
        {
            lock (syncRcp)
            {
                foreach (var rcpClient in rcpClients)
                {
                    rcpClient.Value.unsubscribeMessageCallback(subscriberIds[rcpClient.Key]);
                }
            }
        }

        #endregion

        #region methods

        public static LunFormatter GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Fills the 12-byte request body. Bytes 0–3 take the first four address bytes. Byte 4
        /// takes the first byte BitConverter gives for targetId, and byte 5 does the same for
        /// lunId; on little-endian machines that is the low byte, so 3 becomes 0x03 and 256 becomes
        /// 0. Bytes 6–7 hold the constant 30000 as 0x75 0x30, and bytes 8–11 hold 1000 as 00 00 03
        /// E8. The array must hold at least 12 bytes.
        /// </summary>
        private static void PreparesByteArray(IPAddress ipAddress, ref byte[] array, int targetId, int lunId)
        {
            Array.Copy(ipAddress.GetAddressBytes(), 0, array, 0, 4);
            Array.Copy(BitConverter.GetBytes(targetId), 0, array, 4, 1);
            Array.Copy(BitConverter.GetBytes(lunId), 0, array, 5, 1);

            const ushort Bitrate = 30000;
            Array.Copy(ToUInt16Arr(Bitrate), 0, array, 6, 2);

            const uint Buffer = 1000;
            Array.Copy(ToUInt32Arr(Buffer), 0, array, 8, 4);
        }

        /// <summary>
        /// Big-endian, unlike BitConverter's machine order: 1000 (0x000003E8) becomes 0x00, 0x00,
        /// 0x03, 0xE8.
        /// </summary>
        private static byte[] ToUInt32Arr(uint val)
        {
            return new[]
                       {
                           (byte)(val >> 24), (byte)(val >> 16), (byte)(val >> 8), (byte)val
                       };
        }

        /// <summary>
        /// Big-endian two-byte form: 30000 (0x7530) becomes 0x75, 0x30.
        /// </summary>
        private static byte[] ToUInt16Arr(ushort val)
        {
            return new[]
                       {
                           (byte)(val >> 8), (byte)val
                       };
        }

        /// <summary>
        /// Creates a client, subscribes MessageCallback for the format indication with this
        /// instance as state, and records the subscription id. It is called only from GetRcpClient,
        /// which already holds syncRcp and adds the returned client to rcpClients.
        /// </summary>
        private RcpClient CreateRcpClient(string protocol, string vrmIpAddress, string userName, string password)
        {
            var connectionString = VrmHelper.GetVrmConnectionString(protocol, vrmIpAddress, userName, password);
            var rcpClient = new RcpClient(connectionString, 0u, 0);

            var subscriberId = rcpClient.subscribeMessageCallback(
                MessageCallback,
                this,
                new[] { (OpCode)CommandCode.CONFIG_VRM_LUN_FORMAT_IND });

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("{0} client is subscribed for message {1} from vrm {2}.", FeatureName, ((OpCode)CommandCode.CONFIG_VRM_LUN_FORMAT_IND).ToString("X"), vrmIpAddress);
            }

            lock (syncRcp)
            {
                subscriberIds.Add(connectionString, subscriberId);
            }

            return rcpClient;
        }

        /// <summary>
        /// Returns the cached client for the connection string, or creates and caches one. Lookup
        /// and insertion happen under one lock, so two callers cannot both create a client for the
        /// same key. Any exception, including one from client creation, is logged and rethrown.
        /// </summary>
        private RcpClient GetRcpClient(string protocol, string vrmIpAddress, string userName, string password)
        {
            RcpClient rcpClient;
            try
            {
                var connectionString = VrmHelper.GetVrmConnectionString(protocol, vrmIpAddress, userName, password);
                lock (syncRcp)
                {
                    if (!rcpClients.TryGetValue(connectionString, out rcpClient))
                    {
                        rcpClient = CreateRcpClient(protocol, vrmIpAddress, userName, password);

                        rcpClients.Add(connectionString, rcpClient);

                        if(logger.IsDebugEnabled)
                        {
                            logger.DebugFormat("{0} client for vrm {1} is added to working list.", FeatureName, vrmIpAddress);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("{0} an error occured {1}, {2}", FeatureName, ex, ex.Message);
                throw;
            }
            return rcpClient;
        }

        /// <summary>
        /// All per-call state travels in the arguments. The LunFormatterInfo built from the same
        /// address, target and LUN is passed to sendRequest as state, and the callbacks cast their
        /// first argument back to it. An address that does not parse throws here, is logged and
        /// rethrown, and no request is sent.
        /// </summary>
        private static void SendRequest(OpCode opCode, RcpClient rcpClient, RcpCallback callback, string iScsiIpAddress, int targetId, int lunId)
        {
            try
            {
                var rcpRequest = new RcpOutputStream();
                var requestData = new byte[12];
                PreparesByteArray(IPAddress.Parse(iScsiIpAddress), ref requestData, targetId, lunId);
                rcpRequest.write(requestData, 0, requestData.Length);

                var info = new LunFormatterInfo(IPAddress.Parse(iScsiIpAddress), targetId, lunId);

                if (logger.IsDebugEnabled)
                {
                    logger.DebugFormat("{0} send request opcode {1} for iSCSI {2}, target {3}, lun{4}.", FeatureName, opCode.ToString("X"), iScsiIpAddress, targetId, lunId);
                }

                rcpClient.sendRequest(LunFormatter.RCP_REQUEST_TIMEOUT, opCode, rcpRequest, callback, info);
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("{0} an error occured {1}, {2}", FeatureName, ex, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Adds the triple only when FindLun reports it missing; an invalid address string throws
        /// from IPAddress.Parse before the list is touched.
        /// </summary>
        private void AddLun(string iScsiIpAddress, int targetId, int lunId)
        {
            var ipAddress = IPAddress.Parse(iScsiIpAddress);
            if (!FindLun(iScsiIpAddress, targetId, lunId))
            {
                lock (syncRoot)
                {
                    lunList.Add(new LunFormatterInfo(ipAddress, targetId, lunId));
                }
            }
        }

        /// <summary>
        /// Linear search using IPAddress.Equals on parsed addresses, so text forms that parse to
        /// the same address match.
        /// </summary>
        private bool FindLun(string iScsiIpAddress, int targetId, int lunId)
        {
            var ipAddress = IPAddress.Parse(iScsiIpAddress);
            lock (syncRoot)
            {
                foreach (var info in lunList)
                {
                    if (info.IScsiIpAddress.Equals(ipAddress)
                        && info.TargetId == targetId
                        && info.LunId == lunId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the first matching entry and returns true, or returns false when the triple was
        /// not listed; callers use the result to pick STOPPED or FAILED.
        /// </summary>
        private bool RemoveLun(string iScsiIpAddress, int targetId, int lunId)
        {
            var ipAddress = IPAddress.Parse(iScsiIpAddress);
            lock (syncRoot)
            {
                for (var index = 0; index < lunList.Count; index++)
                {
                    if (lunList[index].IScsiIpAddress.Equals(ipAddress)
                         && targetId == lunList[index].TargetId
                         && lunId == lunList[index].LunId)
                    {
                        lunList.RemoveAt(index);
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region Callbacks

        /// <summary>
        /// Handles the state-query reply. Status 0 is parsed as span values and reported as
        /// Formatted or UnFormatted. The three listed 0xF0xx statuses also count as UnFormatted,
        /// and every other status goes to ReceivedStateFailed. Exceptions are logged and rethrown.
        /// </summary>
        private void CallbackFormatState(object obj, RcpHeader hdr, RcpInputStream payload)
        {
            try
            {
                var formatterInfo = (LunFormatterInfo)obj;
                if (hdr.status == 0)
                {
                    // These reads only move the stream past the fields before the span values;
                    // their results are unused.
                    IPAddress.Parse(FormatInfo.GetIpAddressString(payload.readULong()));
                    Convert.ToUInt16(payload.readOctet());
                    Convert.ToUInt16(payload.readOctet());
                    var spanSize = payload.readUShort();
                    var spanCount = payload.readULong();

                    if (logger.IsDebugEnabled)
                    {
                        logger.DebugFormat("{0} Span Size: {1}, Span Count: {2}", FeatureName, spanSize, spanCount);
                    }
                    
                    // Both values must be nonzero for Formatted: size 0 with count 4 is reported
                    // as UnFormatted.
                    if (spanCount != 0 && spanSize != 0)
                    {
                        ReceivedStateSucceeded(formatterInfo, LunFormatState.Formatted, spanSize, spanCount);
                    }
                    else
                    {
                        ReceivedStateSucceeded(formatterInfo, LunFormatState.UnFormatted, spanSize, spanCount);
                    }
                }
                else if (hdr.status == 0xF002
                    || hdr.status == 0xF006
                    || hdr.status == 0xF007)
                {
                    // Statuses 0xF002, 0xF006 and 0xF007 are reported as an unformatted LUN with
                    // zero span values rather than as a failure.
                    ReceivedStateSucceeded(formatterInfo, LunFormatState.UnFormatted, 0, 0);
                }
                else
                {
                    ReceivedStateFailed(formatterInfo, hdr.status);
                }
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("{0} an error occured {1},{2}", FeatureName, ex, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Raises LunFormattingStateReceived with the query's address, target and LUN and does not
        /// change lunList.
        /// </summary>
        internal void ReceivedStateSucceeded(LunFormatterInfo info, LunFormatState state, uint spanCount, uint spanSize)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("{0} lun is not formatted iSCSI {1} target {2} lun {3} span count {4} span size {5}", 
                    FeatureName,
                    info.IScsiIpAddress,
                    info.TargetId,
                    info.LunId,
                    spanCount,
                    spanSize);
            }

            FireLunFormattingStateReceived(
                new LunFormattingStateArgs(
                    info.IScsiIpAddress,
                    info.TargetId, 
                    info.LunId, 
                    state, 
                    spanCount, 
                    spanSize));
        }

        /// <summary>
        /// Status 0 means the start was accepted and nothing is raised; any other status goes to
        /// FormatStartFailed.
        /// </summary>
        private void CallbackFormatStart(object infoObject, RcpHeader hdr, RcpInputStream ris)
        {
            try
            {
                if (hdr.status == 0)
                {
                    return;
                }
                
                var formatterInfo = (LunFormatterInfo)infoObject;
                
                FormatStartFailed(formatterInfo, hdr.status);
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("{0} an error occured {1}, {2}", FeatureName, ex, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// RemoveLun returns true when the LUN added by StartFormattingAsynchronously is still
        /// listed, so a status not listed in GetFormattingError maps to STOPPED. If the LUN is no
        /// longer listed, it maps to FAILED.
        /// </summary>
        internal void FormatStartFailed(LunFormatterInfo info, int rcpHeaderStatus)
        {
            logger.ErrorFormat("{0} start format request is failed. rcp status {1} Iscsi: {2}, Target: {3}, Lun: {4}", 
                FeatureName,
                rcpHeaderStatus.ToString("X"),
                info.IScsiIpAddress,
                info.TargetId,
                info.LunId);

            var formattingStarted = RemoveLun(info.IScsiIpAddress.ToString(), info.TargetId, info.LunId);

            FireFormattingFailed(
                new LunFormattingFailedArgs(
                    info.IScsiIpAddress,
                    info.TargetId, 
                    info.LunId,
                    GetFormattingError(rcpHeaderStatus, formattingStarted)));
        }

        /// <summary>
        /// Removes the LUN from lunList if it is listed, lets that result choose STOPPED or FAILED
        /// for unlisted statuses, and raises LunFormattingStateFailed.
        /// </summary>
        internal void ReceivedStateFailed(LunFormatterInfo info, int rcpHeaderStatus)
        {
            logger.ErrorFormat("{0} format state received rcp status {1} Iscsi: {2}, Target: {3}, Lun: {4}",
                FeatureName, 
                rcpHeaderStatus.ToString("X"),
                info.IScsiIpAddress,
                info.TargetId,
                info.LunId);

            bool formattingStarted = RemoveLun(info.IScsiIpAddress.ToString(), info.TargetId, info.LunId);

            FireReadLunFormattingStateFailed(
                new LunFormattingFailedArgs(
                    info.IScsiIpAddress,
                    info.TargetId, 
                    info.LunId, 
                    GetFormattingError(rcpHeaderStatus, formattingStarted)));
        }

        /// <summary>
        /// Maps the listed RCP status codes to specific errors. Any other code becomes STOPPED when
        /// the LUN had been listed and removed, and FAILED otherwise. For example, 52 gives
        /// ISCSI_ERR_LOGIN whatever lunRemoved is, while 3 gives STOPPED when lunRemoved is true.
        /// </summary>
        private static FormattingError GetFormattingError(int rcpHeaderStatus, bool lunRemoved)
        {
            FormattingError error;
            switch (rcpHeaderStatus)
            {
                case 1:
                    error = FormattingError.Internal;
                    break;
                case 5:
                    error = FormattingError.SPAN_ERR_NOT_MNTD;
                    break;
                case 6:
                    error = FormattingError.SPAN_ERR_INV_FS;
                    break;
                case 7:
                    error = FormattingError.SPAN_ERR_INV_LUN_INFO;
                    break;
                case 10:
                    error = FormattingError.SPAN_ERR_RD_ONLY;
                    break;
                case 49:
                    error = FormattingError.ISCSI_ERR_CONNECT;
                    break;
                case 50:
                    error = FormattingError.ISCSI_ERR_INV_TRG_IDX;
                    break;
                case 51:
                    error = FormattingError.ISCSI_ERR_INV_LUN;
                    break;
                case 52:
                    error = FormattingError.ISCSI_ERR_LOGIN;
                    break;
                default:
                    error = (lunRemoved ? FormattingError.STOPPED : FormattingError.FAILED);
                    break;
            }
            return error;
        }

        /// <summary>
        /// Running adds the LUN, so a LUN not started through this instance becomes tracked, and
        /// raises FormattingRunning with the progress. Finished acts only on step
        /// HD_STEP_CLEAR_SPAN_HEADER: it removes the LUN and raises FormattingFinished, and
        /// Finished on HD_STEP_FORMAT_FS is ignored. Failed removes the LUN and raises
        /// FormattingFailed with HD_FORMAT_STATUS_FAILED. A status with no named member matches no
        /// case and does nothing.
        /// </summary>
        internal void ReceivedFormatStatus(FormatInfo formatInfo)
        {
            try
            {
                switch (formatInfo.Status)
                {
                    case FormatStatus.Running:
                        {
                            if (logger.IsDebugEnabled)
                            {
                                logger.DebugFormat("{0} format progress {1} received for iSCSI {2} target {3} lun {4}", 
                                    FeatureName,
                                    formatInfo.Progress,
                                    formatInfo.IpAddress,
                                    formatInfo.TargetId,
                                    formatInfo.LunId);
                            }

                            AddLun(formatInfo.IpAddress, formatInfo.TargetId, formatInfo.LunId);

                            FireFormattingRunning(
                                new LunFormattingRunningArgs(
                                    IPAddress.Parse(formatInfo.IpAddress),
                                    formatInfo.TargetId,
                                    formatInfo.LunId,
                                    formatInfo.Progress));
                            break;
                        }
                    case FormatStatus.Finished:
                        {
                            if (formatInfo.Step == FormatStep.HD_STEP_CLEAR_SPAN_HEADER)
                            {
                                RemoveLun(formatInfo.IpAddress, formatInfo.TargetId, formatInfo.LunId);
                                if (logger.IsDebugEnabled)
                                {
                                    logger.DebugFormat("{0} format finished received for iSCSI {1} target {2} lun {3}", 
                                        FeatureName,
                                        formatInfo.IpAddress,
                                        formatInfo.TargetId,
                                        formatInfo.LunId);
                                }

                                FireFormattingFinished(
                                    new LunFormattingArgs(
                                        IPAddress.Parse(formatInfo.IpAddress),
                                        formatInfo.TargetId,
                                        formatInfo.LunId));
                            }

                            break;
                        }

                    case FormatStatus.Failed:
                        {
                            RemoveLun(formatInfo.IpAddress, formatInfo.TargetId, formatInfo.LunId);
                            if (logger.IsDebugEnabled)
                            {
                                logger.DebugFormat("{0} format failed received for iSCSI {1} target {2} lun {3}", 
                                    FeatureName,
                                    formatInfo.IpAddress,
                                    formatInfo.TargetId,
                                    formatInfo.LunId);
                            }

                            FireFormattingFailed(
                                new LunFormattingFailedArgs(
                                    IPAddress.Parse(formatInfo.IpAddress),
                                    formatInfo.TargetId,
                                    formatInfo.LunId,
                                    FormattingError.HD_FORMAT_STATUS_FAILED));
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("{0} an error occured {1}, {2}", FeatureName, ex, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Subscription callback for every cached client; messages with other op codes are ignored.
        /// Unlike the request callbacks, it logs exceptions without rethrowing them.
        /// </summary>
        private void MessageCallback(object ob, RcpHeader hdr, RcpInputStream payload)
        {
            try
            {
                if (hdr.opCode == (OpCode)CommandCode.CONFIG_VRM_LUN_FORMAT_IND)
                {
                    logger.DebugFormat("{0} message received op code {1}", FeatureName, hdr.opCode.ToString("X"));
                    
                    var formatInfo = new FormatInfo(payload);
                    ReceivedFormatStatus(formatInfo);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }
        #endregion

    }
}
