/*
 * Hosts SnmpTrapSenderService through the shared start-aware host manager. It gives the service a
 * fixed name and description and shortens the host's close timeout before the base class opens it.
 */
using System;
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Shared.WcfServiceHost;

namespace Ixdalin.Vms.Backend.SnmpServer.WebServices
{
    internal class SnmpTrapSenderServiceHost : StartAwareServiceHostMgr<SnmpTrapSenderService>, IGartevoWebService
    {
        #region Public properties (2)

        public string Name
        {  get { return "GARTEVO Snmp Trap Sender Service"; }}

        public string Description
        {  get { return "Sends Snmp traps on GARTEVO events."; }}

        #endregion Public properties

        #region ServiceHostMgr<SnmpTrapSenderService> methods (1)

        protected override void OnOpening(ServiceHostEx serviceHostEx)
        {
            // A null host skips the base OnOpening as well, not only the timeout change.
            if (serviceHostEx == null)
            {
                return;
            }

            // Closing the host may take at most five seconds, and this is set before the base
            // class continues opening.
            serviceHostEx.CloseTimeout = TimeSpan.FromSeconds( 5 );

            base.OnOpening( serviceHostEx );
        }

        #endregion ServiceHostMgr<SnmpTrapSenderService> methods
    }
}
