/*
 * Supplies a one-item context menu for camera nodes in a tree; the item creates and runs a
 * reference image command for that camera. No menu is returned when the tag is not a displayable,
 * when the displayable is not a camera or is bypassed, or when the permission predicate rejects
 * the camera.
 */
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Verification;
using Ixdalin.Vms.Client.OpClient.RefImage.Command.Environment;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command.Environment
{
	public class ReferenceImageTreeContextMenuProvider : MenuProviderBase
	{
		#region Private fields.

		private readonly ICommandFactory referenceImageCommandFactory;
		private readonly IPredicate<ICamera> cameraPermissionsPredicate;

		#endregion

		#region Constructor

		public ReferenceImageTreeContextMenuProvider(ICommandFactory referenceImageCommandFactory, IPredicate<ICamera> cameraPermissionsPredicate)
		{
			this.referenceImageCommandFactory = referenceImageCommandFactory;
			this.cameraPermissionsPredicate = cameraPermissionsPredicate;
		}

		#endregion

		#region Overrides of MenuProviderBase

		public override Menu Menu(object tag)
		{
			var displayable = tag as IDisplayable;
			if (displayable == null)
			{
				return null;
			}

			var camera = displayable as ICamera;
			if (camera == null || camera.IsBypassed)
			{
				return null;
			}

			if (!cameraPermissionsPredicate.Evaluate(camera))
			{
				return null;
			}

			// The command is made when the item is clicked, not when the menu is built, so each
			// click gets a new command for the captured camera.
			var menuItem = CreateMenuItem(Resources.ReferenceImageCommandName, -5, () =>
			{
				referenceImageCommandFactory.DoMake(camera).Execute();
			});

			return new ContextMenu { MenuItems = { menuItem } };
		}

		#endregion
	}
}
