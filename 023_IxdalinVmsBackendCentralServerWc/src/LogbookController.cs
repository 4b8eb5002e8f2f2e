/*
 * Writes text entries to a logbook through a log writer obtained from the helper provider.
 * WriteToLogbook checks the message first, then the authorization context and logbook-access
 * permission, and only then writes the text together with the caller's full user name. Failures
 * during the write are rethrown as device-control exceptions. The internal protect/unprotect path
 * skips all these checks. Both paths do nothing when no writer is available.
 */
using System;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Controllers.Managers;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Permissions;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.Export;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using AuthorizationContext = Ixdalin.Vms.Shared.WebServices.Contracts.Shared.AuthorizationContext;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Controllers
{
    internal class LogbookController : BaseController
    {
        /// <summary>
        /// A 1000-character message is accepted; 1001 characters is rejected before any context or
        /// permission check.
        /// </summary>
        private const int MaxMessageLength = 1000;

        #region c'tor

        internal LogbookController
            ( DeviceControlServiceExceptionsProvider exceptionsProvider,
              DeviceControlServiceHelperProvider helperProvider,
              PermissionsValidator permissionsValidator )
            : base( exceptionsProvider, helperProvider, permissionsValidator )
        {
        }

        #endregion

        #region Public API

        /// <summary>
        ///     Writes the specified message to the logbook.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="authContext"></param>
        /// <exception cref="DeviceControlServiceException">Writing to the logbook failed.</exception>
        /// <exception cref="System.ArgumentException">message;Logbook message could not be empty or 'null'</exception>
        public void WriteToLogbook( string message , AuthorizationContext authContext )
        {
            // Rejects null and "" only; whitespace-only text such as " " passes on.
            if( string.IsNullOrEmpty( message ) )
            {
                throw ExceptionsProvider.GetInvalidArgumentException( "message" , "Logbook message could not be empty or 'null'" );
            }
            if( message.Length > MaxMessageLength )
            {
                throw ExceptionsProvider.GetInvalidArgumentException( "message" ,
                    string.Format( "The length of message must not exceed the limit defined by Logbook database ({0} characters)." , MaxMessageLength ) );
            }

            // The context is validated before the permission check, so an invalid context fails
            // without evaluating LogbookAccess.
            ValidateContextOrThrow( authContext );
            PermissionsValidator.ValidateOperatingPermissionsOrThrow( authContext , ( ClientDirectives d ) => d.LogbookAccess , "logbook access" );

            // The argument, context and permission exceptions above are outside this try, so they
            // reach the caller unwrapped.
            try
            {
                string userName = HelperProvider.GetFullUserName( authContext );
                var writer = HelperProvider.GetLogWriter();
                // A null writer means the call returns without writing and without error.
                if( writer != null )
                {
                    writer.Write( message , userName );
                }
            }
            catch( Exception e )
            {
                // Only e.Message is carried into the new exception, so the original exception type
                // and stack trace are lost.
                throw ExceptionsProvider.GetDeviceControlException( e.Message );
            }
        }

        #endregion

        /// <summary>
        /// No argument, context or permission checks and no exception wrapping here.
        /// </summary>
        internal void WriteMessageForProtectOrUnprotectOperation( bool isProtectCase , Guid cameraId , string cameraName , DateTimeRangeUtc dateTimeRangeUtc )
        {
            var writer = HelperProvider.GetLogWriter();
            if( writer != null )
            {
                // Unlike WriteToLogbook, this message is written without a user name.
                string message = LogbookStringsProvider.GetMessageForProtectOrUnprotectRecordings( isProtectCase , cameraId , cameraName , dateTimeRangeUtc );
                writer.Write( message );
            }
        }
    }
}
