/*
 * Builds the decoder permission view of one user group from lists of decoder channel and analog
 * monitor group DTOs. Channels are split by membership: a channel belongs to a monitor group when
 * that group's Decoders collection contains the channel's data object, and channels in no group
 * form the unassigned set. Authorization is answered by the group data object itself, so the model
 * holds no permission state of its own.
 */
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using Ixdalin.Vms.Config.UserAccessManagement.UserAccessControlMainTab;

namespace Ixdalin.Vms.Config.UserAccessManagement.DecoderPermissions
{
    internal interface IDecoderPermissionsModel : IUserAccessModel
    {
        IEnumerable<AnalogMonitorGroupDto> AllAnalogMonitorGroups { get; }

        IEnumerable<DecoderChannelDto> AssignedDecoderChannels(AnalogMonitorGroupDto analogMonitorGroup);

        IEnumerable<DecoderChannelDto> UnAssignedDecoderChannels();

        bool HasAuthorization(DecoderChannelDto decoderChannel);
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
        /// <summary>
        /// Read only by HasAuthorization and ToString; the permission answer comes from its
        /// UserGroup data object.
        /// </summary>
        private readonly UserGroupDto userGroup;

        internal DecoderPermissionsModel(UserGroupDto userGroup, ICollection<DecoderChannelDto> decoderChannels, ICollection<AnalogMonitorGroupDto> analogMonitorGroups, IDecoderPermissionsModelFilter filter)
        {
            this.userGroup = userGroup;
            DecoderChannels = decoderChannels;
            AnalogMonitorGroups = analogMonitorGroups;
        }

        internal ICollection<DecoderChannelDto> DecoderChannels { get; private set; }

        internal ICollection<AnalogMonitorGroupDto> AnalogMonitorGroups { get; private set; }

        public IEnumerable<AnalogMonitorGroupDto> AllAnalogMonitorGroups
        {
            get { return AnalogMonitorGroups; }
        }

        /// <summary>The decoder channels of the monitor group.</summary>
        public IEnumerable<DecoderChannelDto> AssignedDecoderChannels(AnalogMonitorGroupDto analogMonitorGroup)
        {
            // Evaluated lazily, so the query runs again on each enumeration and reflects the
            // current Decoders contents. A channel listed in two groups appears under both.
            return DecoderChannels.Where(channel => analogMonitorGroup.Group.Decoders.Contains(channel.Channel));
        }

        /// <summary>The decoder channels of no monitor group.</summary>
        public IEnumerable<DecoderChannelDto> UnAssignedDecoderChannels()
        {
            // Scans every monitor group for each channel, so the cost grows with channels times
            // groups. With no monitor groups, every channel is unassigned.
            return DecoderChannels.Where(channel => !AnalogMonitorGroups.Any(group => group.Group.Decoders.Contains(channel.Channel)));
        }

        public bool HasAuthorization(DecoderChannelDto decoderChannel)
        {
            // Asks the group's data object directly on each call and caches nothing.
            return userGroup.UserGroup.HasAuthorization(decoderChannel.Channel);
        }

        public override string ToString()
        {
            // Combines the DTO's DisplayName with the fixed class name, for example User Group:
            // 'Operators' - Model: 'DecoderPermissionsModel'.
            return string.Format("User Group: '{0}' - Model: '{1}'", userGroup.DisplayName, typeof(DecoderPermissionsModel).Name);
        }
    }
}
