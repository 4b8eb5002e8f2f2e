/*
 * Creates typed WCF faults for the device control service and logs every one as a warning. Each
 * fault carries a detail object and uses the message as its reason. The methods return the fault
 * rather than throwing it, so the caller decides whether to throw.
 */
using System.ServiceModel;
using Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using AuthorizationFault = Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.AuthorizationFault;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService
{
    /// <summary>
    /// Makes the faults the device control service answers with.
    /// </summary>
    internal class DeviceControlServiceExceptionsProvider
    {
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(DeviceControlServiceExceptionsProvider));

        public FaultException GetInvalidArgumentException(string parameterName, string message)
        {
            // The message serves both as the detail's text and as the FaultException reason.
            return Log(new FaultException<InvalidArgumentFault>(new InvalidArgumentFault { ParameterName = parameterName, Message = message }, message));
        }

        public FaultException GetDeviceControlException(string message, DeviceControlFaultType faultType = DeviceControlFaultType.General)
        {
            // Without a faultType argument, the fault is reported as General.
            return Log(new FaultException<DeviceControlFault>(new DeviceControlFault { Message = message, FaultType = faultType }, message));
        }

        public FaultException GetEntityAccessException(string message, AuthorizationContext authContext)
        {
            return Log(new FaultException<EntityAccessFault>(new EntityAccessFault { Message = message, AuthContext = authContext }, message));
        }

        public FaultException GetAuthorizationException(string message, AuthorizationContext authContext)
        {
            return Log(new FaultException<AuthorizationFault>(new AuthorizationFault { Message = message }, message));
        }

        private static FaultException Log(FaultException fault)
        {
            // Logging happens when the fault is created, whether or not it is thrown afterwards;
            // the same instance is returned so that callers can return or throw the result
            // directly.
            Logger.WarnFormat("Device control service fault: {0}", fault.Message);
            return fault;
        }
    }
}
