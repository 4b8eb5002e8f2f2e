using System;
using System.Windows.Forms;
using Ixdalin.IoCServiceProvider;

namespace Ixdalin.HostApplication.GuiHost
{
    /// <summary>
    /// The application's message boxes: each kind of message has its icon and buttons, the caption is the application's
    /// name, and the box is shown on the GUI thread over the active form.
    /// </summary>
    public class MessageBox
    {
        protected MessageBox()
        {
        }

        public static DialogResult Show(string text)
        {
            return Show(text, Caption, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(null, text, caption, buttons, icon);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            AnonymousFunctionCall show = () => System.Windows.Forms.MessageBox.Show(Form.ActiveForm, text, caption, buttons, icon, defaultButton);
            IInvokationService invoker = ServiceProvider.GetObject<IInvokationService>();
            return invoker != null && invoker.InvokeRequired ? (DialogResult)invoker.Invoke(show) : (DialogResult)show();
        }

        /// <summary>
        /// The box over owner; over the active form when owner is null.
        /// </summary>
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            AnonymousFunctionCall show = () => System.Windows.Forms.MessageBox.Show(owner ?? Form.ActiveForm, text, caption, buttons, icon);
            IInvokationService invoker = ServiceProvider.GetObject<IInvokationService>();
            // Off the GUI thread the box is shown on it, and the caller waits for the answer.
            if (invoker != null && invoker.InvokeRequired)
            {
                return (DialogResult)invoker.Invoke(show);
            }
            return (DialogResult)show();
        }

        public static DialogResult ShowError(string text)
        {
            return Show(text, Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static DialogResult ShowInformation(string text)
        {
            return Show(text, Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult ShowExclamation(string text)
        {
            return Show(text, Caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        public static DialogResult ShowExclamationOKCancel(string text)
        {
            return Show(text, Caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }

        public static DialogResult ShowWarningOkOnly(string text)
        {
            return Show(text, Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// A question answered with OK or Cancel.
        /// </summary>
        public static DialogResult ShowQuestion(string text)
        {
            return Show(text, Caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
        }

        public static DialogResult ShowQuestionYesNo(string text)
        {
            return Show(text, Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Shows the information later on the GUI thread; the caller does not wait.
        /// </summary>
        public static void BeginInvokeShowInformation(string text)
        {
            BeginInvoke(() => ShowInformation(text));
        }

        public static void BeginInvokeShowError(string text)
        {
            BeginInvoke(() => ShowError(text));
        }

        public static void BeginInvokeShowExclamation(string text)
        {
            BeginInvoke(() => ShowExclamation(text));
        }

        private static void BeginInvoke(Action show)
        {
            IInvokationService invoker = ServiceProvider.GetObject<IInvokationService>();
            if (invoker != null)
            {
                invoker.BeginInvoke(() => show());
                return;
            }
            // Without the GUI thread's service the box is shown from the thread pool.
            System.Threading.ThreadPool.QueueUserWorkItem(state => show());
        }

        /// <summary>
        /// The running application's name, or none when no application is wired.
        /// </summary>
        private static string Caption
        {
            get
            {
                IGuiApplication application = ServiceProvider.GetObject<IGuiApplication>();
                return application != null ? application.Name : string.Empty;
            }
        }
    }

    /// <summary>
    /// Shows the messages of an <see cref="IMessageBoxHandler"/> user in the application's message boxes.
    /// </summary>
    public class MessageBoxHandler : IMessageBoxHandler
    {
        public DialogResult ShowError(string text)
        {
            return MessageBox.ShowError(text);
        }

        public DialogResult ShowInformation(string text)
        {
            return MessageBox.ShowInformation(text);
        }
    }
}
