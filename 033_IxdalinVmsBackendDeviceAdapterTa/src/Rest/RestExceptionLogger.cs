/*
 * A Web API exception logger that writes one error line for each unhandled request exception,
 * including the caller's IP when the OWIN context can be found in the request properties.
 */
using System.Linq;
using System.Web.Http.ExceptionHandling;
using log4net;
using Microsoft.Owin;

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.Rest
{
    public class RestExceptionLogger : ExceptionLogger
    {
        private const string OwinContextPropertyKey = "MS_OwinContext";
        private const string UnknownAddress = "Unknown IP address";

        /// <summary>
        /// The logger is named after the controller's type, so these errors appear under the
        /// listener controller's logger.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(TattileListenerController));

        public override void Log(ExceptionLoggerContext context)
        {
            string ipAddress = null;
            // The IP falls back to "Unknown IP address" when the context is null, the key is
            // absent, or the stored object is not an OwinContext.
            if (context != null && context.Request.Properties.TryGetValue(OwinContextPropertyKey, out var owinContext))
            {
                if (owinContext is OwinContext unpackedContext)
                {
                    ipAddress = unpackedContext.Request.RemoteIpAddress;
                }
            }
            Logger.ErrorFormat("Request from {0} caused exception: {1}", ipAddress ?? UnknownAddress, context?.Exception?.Message);
        }
    }
}
