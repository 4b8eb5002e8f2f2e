using System;
using System.Windows.Forms;

namespace Ixdalin.HostApplication.GuiHost
{
    /// <summary>
    /// Runs calls on the thread that created it (the GUI thread), through the window handle of a hidden control;
    /// a call that can't be run there (the control is gone) fails with <see cref="InvokeFailedException"/>.
    /// </summary>
    public class InvokationService : IInvokationService
    {
        private readonly Control control = new Control();

        public InvokationService()
        {
            control.CreateControl();
            GC.KeepAlive(control.Handle);
        }

        public bool InvokeRequired => control.InvokeRequired;

        public IAsyncResult BeginInvoke(Delegate method, object[] args) => Run(() => control.BeginInvoke(method, args));

        public object EndInvoke(IAsyncResult result) => control.EndInvoke(result);

        public object Invoke(Delegate method, object[] args) => Run(() => control.Invoke(method, args));

        public void Invoke(AnonymousMethodCall call) => Invoke(call, null);

        public object Invoke(AnonymousFunctionCall call) => Invoke(call, null);

        public IAsyncResult BeginInvoke(AnonymousMethodCall call) => BeginInvoke(call, null);

        public void TryBeginInvoke(AnonymousMethodCall call)
        {
            if (!control.IsDisposed)
            {
                control.BeginInvoke(call);
            }
        }

        private static T Run<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (Exception e) when (e is ObjectDisposedException || e is InvalidOperationException)
            {
                throw new InvokeFailedException("The call could not be run on the GUI thread.", e);
            }
        }
    }
}
