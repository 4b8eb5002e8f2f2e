using System;
using System.Linq;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using ObjectRepository;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService
{
    /// <summary>
    /// What the controllers need to know about the session and the server: the session's user and
    /// user group (from the session's data access service), the user a context names, the
    /// configured entities, the logbook writer and the cameras' data objects.
    /// </summary>
    internal class DeviceControlServiceHelperProvider
    {
        private readonly IEventManager eventManager;
        private readonly IObjectBroker objectBroker;
        private AuthenticatedSessionInfo sessionInfo;
        private AuthenticationGroup[] userGroups;

        internal DeviceControlServiceHelperProvider(IDataAccessService dataAccess, IEventManager eventManager, IObjectBroker objectBroker)
        {
            DataAccess = dataAccess;
            this.eventManager = eventManager;
            this.objectBroker = objectBroker;
        }

        /// <summary>
        /// The session's data access service; null when the session is not authenticated.
        /// </summary>
        internal IDataAccessService DataAccess { get; private set; }

        private AuthenticatedSessionInfo SessionInfo
        {
            get { return sessionInfo ?? (sessionInfo = DataAccess == null ? null : DataAccess.GetAuthenticatedSessionInfo()); }
        }

        private AuthenticationGroup[] UserGroups
        {
            get { return userGroups ?? (userGroups = DataAccess == null ? new AuthenticationGroup[0] : DataAccess.GetUserGroups() ?? new AuthenticationGroup[0]); }
        }

        /// <summary>
        /// The user group of the session's user; null when the session is not authenticated.
        /// </summary>
        public AuthenticationGroup AuthenticatedSessionGroup
        {
            get { return SessionInfo == null ? null : UserGroups.FirstOrDefault(g => g.Id == SessionInfo.FirstUserGroupId); }
        }

        public Guid AdminGroupId
        {
            get { return UserGroups.Where(g => g.IsAdminGroup).Select(g => g.Id).FirstOrDefault(); }
        }

        /// <summary>
        /// The user name of the context as given (even empty); the session's user without one.
        /// </summary>
        public string GetUserName(AuthorizationContext authContext)
        {
            return authContext != null ? authContext.UserName : SessionInfo?.FirstUserName;
        }

        /// <summary>
        /// The user a call is made for: the context's user, else the session's user.
        /// </summary>
        public string GetFullUserName(AuthorizationContext authContext)
        {
            return authContext != null && !string.IsNullOrEmpty(authContext.UserName) ? authContext.UserName : SessionInfo?.FirstUserName;
        }

        public Guid GetUserGroupId(AuthorizationContext authContext)
        {
            return authContext != null && authContext.UserGroupId != Guid.Empty ? authContext.UserGroupId
                : SessionInfo == null ? Guid.Empty : SessionInfo.FirstUserGroupId;
        }

        /// <summary>
        /// The device writing the logbook; null when the server has none.
        /// </summary>
        public ILogWriter GetLogWriter()
        {
            return eventManager == null ? null : eventManager.GetAllDevices().OfType<ILogWriter>().FirstOrDefault();
        }

        /// <summary>
        /// The entity of that type with the id, as the session sees it; null if there is none.
        /// </summary>
        public T GetEntity<T>(Guid entityId, Guid userGroupId) where T : Entity
        {
            return DataAccess == null ? null : (DataAccess.GetEntitiesByIds(new[] { entityId }) ?? new Entity[0]).OfType<T>().FirstOrDefault(e => e.Id == entityId);
        }

        public IDeviceDataObject GetCameraDataObject(Guid cameraId)
        {
            var camera = objectBroker == null ? null : objectBroker.GetObjectById(cameraId) as IDeviceDataObject;
            if (camera == null)
            {
                throw new ArgumentException(string.Format("Camera '{0}' does not exist.", cameraId), "cameraIds");
            }

            return camera;
        }
    }
}
