using System.Windows.Forms;

using System.Xml;

using Ixdalin.HostApplication.GuiHost;

namespace Ixdalin.HostApplication.Gui
{
    /// <summary>
    /// Create a new <see cref="ILayoutMgr"/>.
    /// </summary>
    /// <remarks>
    /// NOTE: dynamically creates the infrastructure to organize the layout of controls for one single window.
    /// per window one new manager gets created in the <see cref="GuiService"/> when windows are created.
    /// </remarks>
    public class LayoutMgrFactory
    {
        /// <summary>
        /// These three values are shared by every layout manager this factory creates.
        /// </summary>
        private readonly IGuiApplication application;
        private readonly Ixdalin.HostApplication.Api.IControlMgr            controlMgr;
        private readonly bool                                isPowerViewerConfiguration;

        /// <summary>
        /// Initializes a new instance of the <see cref="LayoutMgrFactory"/> class.
        /// </summary>
        /// <param name="application">GUI host.</param>
        /// <param name="controlMgr">The control mgr.</param>
        /// <param name="isPowerViewerConfiguration">Power config flag.</param>
        public LayoutMgrFactory(IGuiApplication application, Ixdalin.HostApplication.Api.IControlMgr controlMgr, bool isPowerViewerConfiguration)
        {
            this.application = application;
            this.controlMgr = controlMgr;
            this.isPowerViewerConfiguration = isPowerViewerConfiguration;
        }

        /// <summary>
        /// Create a new <see cref="ILayoutMgr"/>.
        /// </summary>
        /// <param name="form">The Windows Form holding the controls and layout.</param>
        /// <param name="layout">The XML reader from the saved layout for the application.</param>
        /// <param name="context">The optional context argument associated with the control/layout.</param>
        /// <returns>Layout Manager instance.</returns>
        public ILayoutMgr Create(ContainerControl form, XmlReader layout, object context)
        {
            // Each call creates a separate manager for the given form. The XML reader is passed on
            // as it is, at its current position.
            return new LayoutMgr(form , this.application, this.controlMgr, this.isPowerViewerConfiguration, layout, context);
        }
    }
}
