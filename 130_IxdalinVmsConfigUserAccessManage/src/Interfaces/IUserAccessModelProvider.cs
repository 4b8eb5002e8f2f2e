/*
 * Declares three contracts. The first is a read-side provider that hands out one model per
 * permission area for a given user group, with events-and-alarms access also keyed by event type;
 * it raises UserAccessModelChanged and answers a licence feature check. The second is a stateful
 * extension that adds Update plus whole and per-group Invalidate. The third is a generic filter
 * lookup keyed by the requested filter type.
 */
using System;
using Ixdalin.Vms.Config.UserAccessManagement.CameraPermissions;
using Ixdalin.Vms.Config.UserAccessManagement.DecoderPermissions;
using Ixdalin.Vms.Config.UserAccessManagement.EventsAlarms;
using Ixdalin.Vms.Config.UserAccessManagement.LogicalTree;
using Ixdalin.Vms.Config.UserAccessManagement.Permissions;
using Ixdalin.Vms.Config.UserAccessManagement.ServerAccess;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.UserAccessManagement.Interfaces
{
    /// <summary>The permission models of each user group, built once and kept until invalidated (UserAccessModelProvider).</summary>
    internal interface IUserAccessModelProvider
    {
        event EventHandler<ModelChangedEventArgs> UserAccessModelChanged;

        bool LicenseOfflineOpClientFeatureCheck();

        ILogicalTreeAuthorizationModel GetLogicalTreeAuthorizationModel(UserGroupBaseDataObject userGroupBaseDataObject);

        ICameraPermissionsModel GetCameraPermissionsModel(UserGroupBaseDataObject userGroupBaseDataObject);

        /// <summary>
        /// The only model lookup that also takes an event type, so one group can have a separate
        /// access model for each event type.
        /// </summary>
        IEventsAlarmsAccessModel GetEventsAlarmsAccessModel(UserGroupBaseDataObject userGroupBaseDataObject, EventTypeDataObject eventTypeDataObject);

        IEventsAlarmsTreeModel GetEventsAlarmsTreeModel(UserGroupBaseDataObject userGroupBaseDataObject);

        IDecoderPermissionsModel GetDecoderPermissionsModel(UserGroupBaseDataObject userGroupBaseDataObject);

        IUserGroupPermissionsModel GetUserGroupPermissionsModel(UserGroupBaseDataObject userGroupBaseDataObject);

        IConfigPermissionsModel GetConfigPermissionsModel(UserGroupBaseDataObject userGroupBaseDataObject);

        IServerAccessModel GetServerAccessModel(UserGroupBaseDataObject userGroupBaseDataObject);
    }

    /// <summary>A model provider that saves its models' changes (Update) and drops them (Invalidate).</summary>
    internal interface IStatefulUserAccessModelProvider : IUserAccessModelProvider
    {
        void Update();

        void Invalidate();

        /// <summary>
        /// Overload that takes a single group data object, alongside the parameterless Invalidate.
        /// </summary>
        void Invalidate(UserGroupBaseDataObject userGroupDataObject);
    }

    /// <summary>The filter each model shows its rows through (the page's filter box).</summary>
    internal interface IUserAccessFilterProvider
    {
        /// <summary>
        /// The type argument selects the filter, for example
        /// GetUserAccessModelFilter&lt;IDecoderPermissionsModelFilter&gt;() for the decoder model,
        /// whose constructor takes that filter type.
        /// </summary>
        T GetUserAccessModelFilter<T>();
    }
}
