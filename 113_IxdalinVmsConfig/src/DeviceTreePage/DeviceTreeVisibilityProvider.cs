/*
 * Decides whether a device-tree item is shown by checking its tag's runtime type against two
 * lists. The checks use Type.IsInstanceOfType, so subclasses of a listed type match too.
 */
using System;
using System.Linq;
using Ixdalin.Controls.Toolkit;
using ObjectRepository;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config.DeviceTreePage
{
	public class DeviceTreeVisibilityProvider :
		VisibilityProvider
	{
		/// <summary>
		/// Tags matching any of these types are hidden unless they also match one of the exception
		/// types.
		/// </summary>
		private static readonly Type[] HiddenTypes =
		{
			typeof(ObjectRepository.Packages.Allegiant.AllegiantCameraDataObject),
			typeof(ObjectRepository.Packages.Dibos.DiBosCameraDataObject),
			typeof(ObjectRepository.Packages.Dibos.DiBosExportCameraDataObject),
			typeof(ObjectRepository.Packages.Dvr.DvrCameraDataObject),
			typeof(InputDataObject),
			typeof(RelayDataObject),
			typeof(AudioDeviceDataObject),
			typeof(SerialPortDataObject),
			typeof(MonitorDataObject),
            typeof(RedundantVcsEncoderDeviceDataObject),
            typeof(ObjectRepository.Packages.MultisiteServer.ServerDataObject),
            typeof(ObjectRepository.Packages.OtherDevices.AccessControl.AccessControllerDeviceDataObject)
        };

        /// <summary>
        /// Exceptions take priority over HiddenTypes: a tag matching one of these stays visible
        /// even if it also matches a hidden type.
        /// </summary>
        private static readonly Type[] ExceptionForHiddenTypes =
        {
            typeof(ObjectRepository.Packages.Onvif.OnvifEncoderInputDataObject),
            typeof(ObjectRepository.Packages.Onvif.OnvifRelayDataObject),
            typeof(ObjectRepository.Packages.OtherDevices.IntrusionPanel.IntrusionPanelOutputDataObject)
        };
        /// <summary>
        /// Returns true for every parent, so a change in the children's visibility is always
        /// reported.
        /// </summary>
        public bool IsVisibilityOfChildrenChanged(object parent) 
		{
			return true;
		}

		public bool Visible( object tag )
		{
            // Example: a tag matching no hidden type is visible, and so is a null tag, because
            // IsInstanceOfType returns false for null. A tag that is an InputDataObject but
            // matches no exception type is hidden.
            return !HiddenTypes.Any(t => t.IsInstanceOfType(tag)) || ExceptionForHiddenTypes.Any(t => t.IsInstanceOfType(tag));
        }
	}
}
