/*
 * Wraps the counting of an invalid authentication in a wait cursor: the current cursor is saved,
 * the wait cursor is shown while the counter runs, and the saved cursor is restored in finally, so
 * it returns even when counting throws.
 */
using SystemDI = System.Windows.Forms;

using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{
    public static class InvalidAuthenticationCounterExtension
    {
        public static void CountInvalidAuthenticationWithWaitCursor(this InvalidAuthenticationCounter invalidAuthenticationCounter,
            AuthenticationResult authenticationResult)
        {
            var oldCursor = SystemDI.Cursor.Current;
            SystemDI.Cursor.Current = SystemDI.Cursors.WaitCursor;
            try
            {
                invalidAuthenticationCounter.CountInvalidAuthentication(authenticationResult);
            }
            finally
            {
                SystemDI.Cursor.Current = oldCursor;
            }
        }
    }
}
