/*
 * Supplies a fixed answer to every unhandled exception: it always asks the caller to run its
 * shutdown path and hands back whatever FinalAction it was built with. What happens after an
 * unhandled exception is therefore decided once, at construction, and not per exception.
 */
using System;

namespace Ixdalin.Vms.Backend.SshServer
{
    public class DefaultUnhandledExceptionHandler : IUnhandledExceptionHandler
    {
        /// <summary>
        /// Returned unchanged from every HandleException call; GartevoSshNtService builds this
        /// handler with FinalAction.DoNothing.
        /// </summary>
        private readonly FinalAction myFinalAction;

        /// <summary>
        /// The default constructor.
        /// </summary>
        /// <param name="finalAction"><see cref="FinalAction"/></param>
        public DefaultUnhandledExceptionHandler(FinalAction finalAction)
        {
            myFinalAction = finalAction;
        }

        /// <summary>
        /// Handle an unhandled exception.
        /// </summary>
        /// <param name="sender">Initially passed as second parameter to <see cref="AppDomain.UnhandledException"/>. <see cref="object"/></param>
        /// <param name="eventArgs">Initially passed as third parameter to <see cref="AppDomain.UnhandledException"/>. <see cref="UnhandledExceptionEventArgs"/></param>
        /// <param name="finalAction"><see cref="FinalAction"/></param>
        /// <returns><see cref="bool"/></returns>
        /// <remarks>
        /// <list type="bullet">
        /// <item><description>Called when an exception occurs that is not caught by some exception handler.</description></item>
        /// <item><description>
        /// If the list contains multiple instances of this class only the first one is used and the
        /// remaining ones are ignored.
        /// </description></item>
        /// </list></remarks>
        public bool HandleException(object sender, UnhandledExceptionEventArgs eventArgs, out FinalAction finalAction)
        {
            finalAction = myFinalAction;
            // Always true, so the caller stops its service before running the final action; the
            // sender and the event arguments are never inspected.
            return true;
        }
    }
}
