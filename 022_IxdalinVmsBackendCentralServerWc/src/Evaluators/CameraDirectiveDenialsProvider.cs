/*
 * Extends the logical tree Access check with eleven camera operation directives, each read from a
 * per-camera permission object of the user group. CreateEntityDirectiveDenials first indexes every
 * group's camera permissions by group id and camera id. It then runs the inherited per-entity,
 * per-group evaluation, whose Permissions calls look each camera up in that index and fall back to
 * the group's default camera permission. The index exists only for the span of that call and is
 * dropped afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Evaluators
{
    internal class CameraDirectiveDenialsProvider : AccessByLogicalTreeDirectiveDenialsProvider
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(CameraDirectiveDenialsProvider));

        /// <summary>
        /// Maps group DataObjectId to camera DataObjectId to permission object. It is set only
        /// while CreateEntityDirectiveDenials runs, and GetCameraPermissions needs it to be set.
        /// </summary>
        private Dictionary<Guid, Dictionary<Guid, CameraDataDirectiveObject>> directivesCache;

        /// <summary>
        /// Order matters: Directives appends these after the base Access entry and Permissions adds
        /// flags in this same order, so index k+1 of both arrays refers to additionalDirectives[k].
        /// </summary>
        private readonly Directive[] additionalDirectives =
        {
            Directive.PTZAux,
            Directive.Export,
            Directive.LiveAudio,
            Directive.Live,
            Directive.ManualRecording,
            Directive.MetaData,
            Directive.PlaybackAudio,
            Directive.Playback,
            Directive.PTZ,
            Directive.PTZPresets,
            Directive.ReferenceImage
        };

        internal override Directive[] Directives
        {
            get { return base.Directives.Concat(additionalDirectives).ToArray(); }
        }

        internal override bool[] Permissions(InternalEntity entity, UserGroupBaseDataObject userGroup)
        {
            var permissions = new List<bool>(base.Permissions(entity, userGroup));
            // Resolved once per entity and group, then queried for each directive.
            ICameraPermission cameraPermissions = GetCameraPermissions(entity.Id, userGroup);
            foreach (Directive directive in additionalDirectives)
            {
                permissions.Add(GetPermission(directive, cameraPermissions));
            }

            return permissions.ToArray();
        }

        internal override IList<EntityDirectiveDenials> CreateEntityDirectiveDenials(UserGroupBaseDataObject[] userGroups, IEnumerable<InternalEntity> entities)
        {
            Logger.DebugFormat("Temporary cache building...");
            directivesCache = new Dictionary<Guid, Dictionary<Guid, CameraDataDirectiveObject>>();
            int cacheSize = 0;
            foreach (UserGroupBaseDataObject userGroup in userGroups)
            {
                var cameraPermissions = userGroup.CameraPermissions;
                if (cameraPermissions != null)
                {
                    // ToDictionary throws ArgumentException if two entries of one group target the
                    // same camera.
                    Dictionary<Guid, CameraDataDirectiveObject> permissionsByCamera = cameraPermissions.ToDictionary(camPerm => camPerm.Target.DataObjectId);
                    // Groups with no camera entries are left out, so lookups for them fall back to
                    // the default camera permission.
                    if (permissionsByCamera.Count > 0)
                    {
                        directivesCache.Add(userGroup.DataObjectId, permissionsByCamera);
                        // The size is summed only for the debug message, so it stays 0 when debug
                        // logging is off.
                        if (Logger.IsDebugEnabled)
                        {
                            cacheSize += permissionsByCamera.Count;
                        }
                    }
                }
            }

            Logger.DebugFormat("Temporary cache built. Size is {0} elements.", cacheSize);
            // The base loop calls Permissions for each entity and group, which reads
            // directivesCache through GetCameraPermissions.
            IList<EntityDirectiveDenials> result = base.CreateEntityDirectiveDenials(userGroups, entities);
            directivesCache = null;
            Logger.DebugFormat("Temporary cache released.");
            return result;
        }

        private ICameraPermission GetCameraPermissions(Guid entityId, UserGroupBaseDataObject userGroup)
        {
            Dictionary<Guid, CameraDataDirectiveObject> permissionsByCamera;
            CameraDataDirectiveObject cameraPermission;
            // Both the group and the camera must be present; for example, a group whose entries
            // cover cameras A and B gets its default permission for camera C.
            if (directivesCache.TryGetValue(userGroup.DataObjectId, out permissionsByCamera) && permissionsByCamera.TryGetValue(entityId, out cameraPermission))
            {
                return cameraPermission;
            }

            return userGroup.DefaultCameraPermission;
        }

        private static bool GetPermission(Directive directive, ICameraPermission cameraPermissions)
        {
            switch (directive)
            {
                case Directive.Live:
                    return cameraPermissions.Live;
                case Directive.LiveAudio:
                    return cameraPermissions.LiveAudio;
                case Directive.Playback:
                    return cameraPermissions.Playback;
                case Directive.PlaybackAudio:
                    return cameraPermissions.PlaybackAudio;
                case Directive.ManualRecording:
                    return cameraPermissions.ManualRecording;
                case Directive.MetaData:
                    return cameraPermissions.MetaData;
                case Directive.Export:
                    return cameraPermissions.Export;
                case Directive.PTZ:
                    return cameraPermissions.PTZ;
                case Directive.PTZPresets:
                    return cameraPermissions.PTZPresets;
                case Directive.PTZAux:
                    return cameraPermissions.PTZAux;
                case Directive.ReferenceImage:
                    return cameraPermissions.ReferenceImage;
                // Any directive not listed above, such as Access, ends up here; Permissions only
                // passes additionalDirectives.
                default:
                    throw new ArgumentOutOfRangeException("directive");
            }
        }
    }
}
