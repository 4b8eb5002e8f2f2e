/*
 * Contract behavior attribute that, when the service dispatcher is built, clears the synchronous
 * method of each named operation so WCF dispatches that operation through its remaining
 * asynchronous method. The names come from the constructor, and a name not found in the contract
 * is logged and skipped.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using log4net;

namespace Ixdalin.Vms.Backend.Shared.WebServiceFramework
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class HideSyncContractMethodsAttribute : Attribute, IContractBehavior
    {
        #region Constructors

        /// <summary>
        /// Passing no names gives an empty array rather than null and makes the behavior do
        /// nothing; only an explicit null is rejected.
        /// </summary>
        public HideSyncContractMethodsAttribute(params string[] syncOperationNames)
        {
            if (syncOperationNames == null)
            {
                throw new ArgumentNullException("syncOperationNames");
            }

            this.SyncOperationNames = syncOperationNames;
        }

        #endregion Constructors

        #region Properties

        public IEnumerable<string> SyncOperationNames { get; private set; }

        #endregion Properties

        #region Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(HideSyncContractMethodsAttribute));

        #endregion Fields

        #region Methods

        /// <summary>
        /// The remaining IContractBehavior members are empty, so only the service dispatch side is
        /// changed.
        /// </summary>
        public void Validate(ContractDescription contractDescription, ServiceEndpoint endpoint)
        {
        }

        public void ApplyDispatchBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, DispatchRuntime dispatchRuntime)
        {
            if (contractDescription == null)
            {
                throw new ArgumentNullException("contractDescription");
            }

            foreach (var opName in this.SyncOperationNames)
            {
                // Find matches the operation name; a name that is not found does not stop the
                // names after it from being processed.
                var op = contractDescription.Operations.Find(opName);
                if (op != null)
                {
                    op.SyncMethod = null;
                }
                else
                {
                    Logger.ErrorFormat("ERROR: could not find method '{0}' in contract. Could not force asynchrone behavior !!!", opName);
                }
            }
        }

        public void ApplyClientBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void AddBindingParameters(ContractDescription contractDescription, ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        #endregion Methods
    }
}
