using System.Collections.Generic;
using Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using Ixdalin.Vms.Config.UserAccessManagement.UserAccessControlMainTab;

namespace Ixdalin.Vms.Config.UserAccessManagement.DecoderPermissions
{
    internal interface IDecoderPermissionsModel : IUserAccessModel
    {
    }

    internal interface IDecoderPermissionsModelFilter
    {
    }

    /// <summary>
    /// One user group's model of this permission area, built by UserAccessModelProvider from the DTOs its DAOs read.
    /// No page that edits it is in any file, so it holds what it was built from.
    /// </summary>
    internal class DecoderPermissionsModel : BaseUserAccessModel, IDecoderPermissionsModel
    {
        private readonly UserGroupDto userGroup;

        internal DecoderPermissionsModel(UserGroupDto userGroup, ICollection<DecoderChannelDto> decoderChannels, ICollection<AnalogMonitorGroupDto> analogMonitorGroups, IDecoderPermissionsModelFilter filter)
        {
            this.userGroup = userGroup;
            DecoderChannels = decoderChannels;
            AnalogMonitorGroups = analogMonitorGroups;
        }

        internal ICollection<DecoderChannelDto> DecoderChannels { get; private set; }

        internal ICollection<AnalogMonitorGroupDto> AnalogMonitorGroups { get; private set; }

        public override string ToString()
        {
            return string.Format("User Group: '{0}' - Model: '{1}'", userGroup.DisplayName, typeof(DecoderPermissionsModel).Name);
        }
    }
}
