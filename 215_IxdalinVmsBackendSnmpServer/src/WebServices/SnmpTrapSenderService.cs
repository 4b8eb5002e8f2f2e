/*
 * Serves one SNMP trap sender per WCF client session. Init stores the receiver address and creates
 * and starts an SnmpEngine for it. SendTrapV2 turns the caller's VBL DTOs into a variable-binding
 * list through SnmpVblBuilderExtensions and sends it through that engine, so Init must come first.
 * Dispose stops and releases the engine when WCF ends the session. Non-critical exceptions in both
 * operations are logged rather than returned to the client.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Ixdalin.Vms.Backend.SnmpServer.Utilities;
using Ixdalin.Vms.Shared.WebServices.Contracts.SnmpService;
using Ixdalin.Vms.Snmp.SnmpEngine;
using log4net;

namespace Ixdalin.Vms.Backend.SnmpServer.WebServices
{
    /// <summary>
    /// PerSession gives each client session its own instance, so the engine and destination are per
    /// client. Single concurrency lets only one call at a time touch those fields.
    /// </summary>
    [ServiceBehavior(
        InstanceContextMode = InstanceContextMode.PerSession,
        ConcurrencyMode = ConcurrencyMode.Single)]
    public sealed class SnmpTrapSenderService : ITrapSenderService, IDisposable
    {
        #region Private fields (4)

        private static readonly ILog Logger = LogManager.GetLogger( typeof( SnmpTrapSenderService ) );

        private const string WriteCommunity = "public";
        private Ixdalin.Vms.Snmp.SnmpEngine.SnmpEngine snmpEngine;
        /// <summary>
        /// Stays empty until Init sets it. It appears only in log messages and the engine
        /// constructor.
        /// </summary>
        private string destinationIp = string.Empty;

        #endregion Private fields

        #region Construction (1)

        public SnmpTrapSenderService()
        {
            // Requires a current WCF operation context, so the constructor only works when WCF
            // creates the instance for a call.
            this.SessionId = OperationContext.Current.SessionId;
            Logger.InfoFormat( "Snmp trap sender service created | session id '{0}'", this.SessionId );
        }

        #endregion Construction

        #region Properties (1)

        public string SessionId { get; private set; }

        #endregion Properties

        #region Public methods (4)

        /// <summary>
        /// A failure here is logged and swallowed unless it is critical. The client then gets no
        /// fault, and the engine may be unset or unstarted.
        /// </summary>
        public void Init(string receiverIp)
        {
            try
            {
                this.destinationIp = receiverIp;
                this.snmpEngine = new Ixdalin.Vms.Snmp.SnmpEngine.SnmpEngine( WriteCommunity, this.destinationIp );
                this.snmpEngine.Start();
                Logger.InfoFormat( "Snmp trap sender service initialized for receiver '{0}' | session id '{1}'", receiverIp ?? "<null>", this.SessionId );
            }
            catch (Exception e)
            {
                if (Ixdalin.Utilities.ExceptionHandler.IsCritical( e ))
                {
                    throw;
                }
                Logger.ErrorFormat( "Exception initializing trap sender for receiver {0}: {1} | session id '{2}'", receiverIp ?? "<null>", e, this.SessionId );
            }
        }

        public void SendTrapV2(int requestId, List<VblItemDto> vblItems)
        {
            // Checked outside the try, so a null list reaches the caller as an exception instead
            // of only being logged.
            if (vblItems == null)
            {
                throw new ArgumentNullException("vblItems");
            }

            // Guarded so the debug message is not formatted when debug logging is off.
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat( "Snmp trap sender service send trap with {0} items | destination ip '{1}' | session id '{2}'", vblItems.Count, this.destinationIp ?? "<null>", this.SessionId );
            }
            try
            {
                // The using block disposes the builder after the send, including when the send
                // throws.
                using (var vblBuilder = new SnmpVblBuilder())
                {
                    vblBuilder.Append(vblItems);
                    this.snmpEngine.SendTrapV2( requestId, vblBuilder );
                }
            }
            catch (Exception e)
            {
                if (Ixdalin.Utilities.ExceptionHandler.IsCritical( e ))
                {
                    throw;
                }
                Logger.ErrorFormat( "Exception sending trap to receiver {0}: {1} | session id '{2}'", this.destinationIp ?? "<null>", e, this.SessionId );
            }
        }

        /// <summary>
        /// Has no body. Calling it still counts as activity on the session.
        /// </summary>
        public void KeepAlive()
        {
        }

        #endregion Public methods

        #region IDisposable methods (1)

        public void Dispose()
        {
            Logger.InfoFormat( "Snmp trap sender service is disposed | destination ip '{0}' | session id '{1}'", this.destinationIp ?? "<null>", this.SessionId );
            // The engine is null if Init was never called or failed before the engine was
            // assigned. It is stopped before being disposed.
            if (this.snmpEngine != null)
            {
                this.snmpEngine.Stop();
                this.snmpEngine.Dispose();
            }
        }

        #endregion

    }
}
