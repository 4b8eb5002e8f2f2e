using System;
using System.Windows.Forms;

namespace Ixdalin.HostApplication.Api
{
    /// <summary>
    /// This interface defines a UI control factory for the <see cref="IControlMgr"/>.
    /// </summary>
    /// <remarks>
    /// The normal flow of using the control manager is that it uses the Host Application Tool
    /// Factories to create the control and pass the context information to the control.
    /// <para/>
    /// It is also possible to deviate from that flow if the <see cref="IControlMgr.Make(String,
    /// String, Object)"/> is used directly instead of the tool factories.
    /// </remarks>
    public interface IControlFactory
    {
        /// <summary>
        /// Instructs the <see cref="IControlFactory"/> to create a new <see cref="UserControl"/>.
        /// </summary>
        /// <param name="context">The <see cref="IToolContext.SetContext"/> will delivered
        /// with the <paramref name="context"/>.</param>
        /// <returns>The <see cref="UserControl"/> created.</returns>
        Control Create(object context);
    }
}
