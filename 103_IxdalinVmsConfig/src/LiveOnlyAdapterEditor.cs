using System;
using Ixdalin.Config.ConfigClient.EditorControls;
using Ixdalin.HostApplication;
using Ixdalin.IoC;
using Ixdalin.Vms.Client.ConfigClient;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Notifier;

namespace Ixdalin.Vms.Config
{
	/// <summary>
	/// Basic structure node control for the LiveOnly root ribbon node.
	/// </summary>
	public class LiveOnlyAdapterEditor : StructureNodeControl
	{
        /// <summary>
        /// The help id for this editor.
        /// </summary>
        private static readonly System.Guid HELP_ID = new Guid("{27DF6E48-6816-41DC-86F3-96A7A7D5B7D8}");

		/// <summary>
		/// Root page for live-only devices, showing a fixed background image, the description text
		/// and a fixed help id.
		/// </summary>
		public LiveOnlyAdapterEditor()
            : base(Resource.BackgroundLiveOnly_690x400, Resource.LiveOnlyEditorDescription, HELP_ID)
        {
		}
	}
}
