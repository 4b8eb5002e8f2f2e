using System;
using System.Reflection;
using System.Windows.Forms;

namespace Ixdalin.Tests
{
    /// <summary>
    /// Unloads an application domain that used Windows Forms. Mono's X11 driver gives Xlib, which holds one error handler
    /// for the whole process, a delegate of the domain that started the driver last; once that domain is unloaded its
    /// code is freed, and the next X error of the test host jumped into it (SIGILL). The host's own handler is set again.
    /// </summary>
    internal static class X11
    {
        public static void Unload(AppDomain domain)
        {
            AppDomain.Unload(domain);
            Type driver = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11");
            object handler = driver?.GetField("ErrorHandler", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)?.GetValue(null);
            if (handler != null)
            {
                driver.GetMethod("XSetErrorHandler", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, new[] { handler });
            }
        }
    }
}
