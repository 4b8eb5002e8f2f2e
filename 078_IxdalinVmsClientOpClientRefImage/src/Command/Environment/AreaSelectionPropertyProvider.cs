/*
 * Reports whether area selection is enabled, based on the user's permission to select an area for
 * a reference image. The permission is read from the injected permissions on every access.
 */
using Ixdalin.Vms.Shared.UserService;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command.Environment
{
	internal class AreaSelectionPropertyProvider : IAreaSelectionPropertyProvider
	{
		#region Private props

		private IUserPermissions UserPermissions { get; set; }

		#endregion

		#region constructor

		public AreaSelectionPropertyProvider(IUserPermissions userPermissions)
		{
			UserPermissions = userPermissions;
		}

		#endregion

		#region Implementation of IAreaSelectionPropertyProvider

		bool IAreaSelectionPropertyProvider.IsEnabled
		{
			get { return UserPermissions.SelectAreaForReferenceImage; }
		}

		#endregion
	}
}
