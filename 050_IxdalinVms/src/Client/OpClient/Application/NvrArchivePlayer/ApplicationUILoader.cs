/*
 * Builds the archive player's UI when Load is called. The constructor only stores the control
 * manager, toolbar factory, layout provider, GUI application and time zone service. Load hands
 * them to a new LayoutToMonitorDispatcher, assigns "Control" to index 1 and has the dispatcher
 * create the forms.
 */
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Api.Time;
using Ixdalin.HostApplication.Gui.Layout;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.OpClient.Application.ClientSupport;

namespace Ixdalin.Vms.Client.OpClient.Application.NvrArchivePlayer
{
	internal class ApplicationUILoader
	{
		private readonly ILayoutProvider layoutProvider;
		private readonly IControlMgr controlManager;
		private readonly IToolbarFactory toolbarFactory;
		private readonly IGuiApplication guiApplication;
		private readonly ITimeZoneService timeZoneService;

		private ILayoutProvider LayoutProvider
		{
			get
			{
				return layoutProvider;
			}
		}

		private IControlMgr ControlManager
		{
			get
			{
				return controlManager;
			}
		}

		private IToolbarFactory ToolbarFactory
		{
			get
			{
				return toolbarFactory;
			}
		}

		private IGuiApplication GuiApplication
		{
			get
			{
				return guiApplication;
			}
		}

		public ApplicationUILoader(IControlMgr controlManager, IToolbarFactory toolbarFactory, ILayoutProvider layoutProvider, IGuiApplication guiApplication, ITimeZoneService timeZoneService)
		{
			this.controlManager = controlManager;
			this.toolbarFactory = toolbarFactory;
			this.layoutProvider = layoutProvider;
			this.guiApplication = guiApplication;
			this.timeZoneService = timeZoneService;
		}

		public void Load()
		{
			CreateMultiMonitorForms();
		}

		private void CreateMultiMonitorForms()
		{
			// Assign runs before CreateForms on the same dispatcher. The dispatcher is local, so
			// each Load call builds a fresh one.
			var dispatcher = new LayoutToMonitorDispatcher(GuiApplication, ControlManager, ToolbarFactory, LayoutProvider, timeZoneService, false);
			dispatcher.Assign(1, "Control");
			dispatcher.CreateForms();
		}
	}
}
