using System.Windows.Forms;

namespace Ixdalin.HostApplication.Api
{
    /// <summary>
    /// A tool can implement this to receive ui-context objects.
    /// </summary>
    public interface IToolContext
    {
        /// <summary>
        /// Sets the context that is associated with this tool or control.
        /// </summary>
        /// <param name="context">A container that is bound to this tool. Usually tools are
        /// added to <see cref="Control"/> or <see cref="Form"/> objects.
        /// In order to find out in what context the tool is used the <paramref name="context"/>
        /// can be used.</param>
        void SetContext(Control context);
    }
}
