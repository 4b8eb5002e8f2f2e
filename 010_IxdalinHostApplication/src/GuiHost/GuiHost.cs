using System;
using Ixdalin.HostApplication.Api;
using Ixdalin.IoCServiceProvider;
using GuiHost_MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.HostApplication.GuiHost
{
    /// <summary>
    /// Static access to the running GUI application and its GUI thread, for code that is not handed them. The
    /// objects are the ones wired in the service provider.
    /// </summary>
    public static class GuiHost
    {
        /// <summary>
        /// Gets the running GUI application.
        /// </summary>
        public static IGuiApplication Application
        {
            get { return ServiceProvider.GetObject<IGuiApplication>(); }
        }

        /// <summary>
        /// Gets the manager of the application's controls.
        /// </summary>
        public static IControlMgr ControlMgr
        {
            get { return ServiceProvider.GetObject<IControlMgr>(); }
        }

        /// <summary>
        /// Gets the manager of the application's commands.
        /// </summary>
        public static ICommandMgr CommandMgr
        {
            get { return ServiceProvider.GetObject<ICommandMgr>(); }
        }

        /// <summary>
        /// The application's message boxes, reached as GuiHost.MessageBox.
        /// </summary>
        public class MessageBox : GuiHost_MessageBox
        {
            protected MessageBox()
            {
            }
        }

        private static IInvokationService Invoker
        {
            get { return ServiceProvider.GetObject<IInvokationService>(); }
        }

        /// <summary>
        /// True when the caller is not on the GUI thread and has to invoke.
        /// </summary>
        public static bool InvokeRequired
        {
            get { return Invoker.InvokeRequired; }
        }

        public static void Invoke(AnonymousMethodCall call)
        {
            Invoker.Invoke(call);
        }

        public static object Invoke(AnonymousFunctionCall call)
        {
            return Invoker.Invoke(call);
        }

        public static object Invoke(Delegate method, params object[] args)
        {
            return Invoker.Invoke(method, args);
        }

        public static IAsyncResult BeginInvoke(AnonymousMethodCall call)
        {
            return Invoker.BeginInvoke(call);
        }
    }
}
