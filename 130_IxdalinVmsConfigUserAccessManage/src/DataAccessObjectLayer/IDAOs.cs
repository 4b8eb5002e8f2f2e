/*
 * Declares the data access contracts of the user access management layer. A provider hands out DAO
 * instances by type and can drop them. Each other interface covers one kind of configuration data
 * and reads it into DTOs. Only the user group DAO also writes: its Retrieve methods fill parts of
 * an existing DTO, and its Update methods write one area back and return an int count.
 */
using System.Collections.Generic;
using Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.UserAccessManagement.DataAccessObjectLayer
{
    /// <summary>Hands out the DAOs over the configuration; Invalidate drops them so the next ones read anew.</summary>
    internal interface IStatefulObjectBrokerDAOProvider
    {
        /// <summary>
        /// The type argument names the DAO interface wanted, for example
        /// GetDAO&lt;IServerDAO&gt;().
        /// </summary>
        T GetDAO<T>();

        void Invalidate();
    }

    /// <summary>Reads a user group into its DTO and writes the DTO's areas back; Update* give the rows written.</summary>
    internal interface IUserGroupDAO
    {
        /// <summary>
        /// Find and Retrieve turn the data object into a DTO. The Retrieve methods that follow take
        /// that DTO and add one area each, so the DTO has to be obtained first.
        /// </summary>
        UserGroupDto FindUserGroup(UserGroupBaseDataObject userGroup);

        UserGroupDto RetrieveUserGroup(UserGroupBaseDataObject userGroup);

        void RetrieveLogicalTreeAuthorizedObjects(UserGroupDto userGroup);

        void RetrieveCameraDirectiveObjects(UserGroupDto userGroup);

        void RetrieveEventTypePermissions(UserGroupDto userGroup);

        void RetrieveDecoderChannelAuthorizedObjects(UserGroupDto userGroup);

        void RetrieveServerAccessList(UserGroupDto userGroup);

        /// <summary>
        /// Each Update writes one area of the DTO on its own, so a caller saving several areas
        /// calls several of them.
        /// </summary>
        int UpdateDirective(UserGroupDto userGroup);

        int UpdateLogicalTreeAuthorizedObjects(UserGroupDto userGroup);

        int UpdateEventTypePermissions(UserGroupDto userGroup);

        int UpdateDecoderChannelAuthorizedObjects(UserGroupDto userGroup);

        int UpdateServerAccessList(UserGroupDto userGroup);

        int UpdateConfigPermissionsDirective(UserGroupDto userGroup);
    }

    internal interface ILogicalTreeDAO
    {
        LogicalTreeNodeRootDto FindLogicalTreeNodeRoot();
    }

    internal interface IEventTypeDAO
    {
        EventTypeDto FindEventType(EventTypeDataObject eventType);
    }

    internal interface IEventTypeDevicesDAO
    {
        ICollection<CoreDto> FindDevices(int eventTypeId, string deviceSystemType);
    }

    internal interface IDecoderChannelDAO
    {
        ICollection<DecoderChannelDto> FindAllDecoderChannels();
    }

    internal interface IAnalogMonitorGroupDAO
    {
        ICollection<AnalogMonitorGroupDto> FindAllAnalogMonitorGroups();
    }

    internal interface IConfigPermissionsDirectiveDAO
    {
        ConfigPermissionsDirectiveObject FindConfigPermissionsDirectiveObject(UserGroupBaseDataObject userGroup);
    }

    internal interface IServerDAO
    {
        ICollection<ServerDto> FindAllServer();
    }

    internal interface IServerListDAO
    {
        ICollection<ServerListDto> FindAllServerList();
    }
}
