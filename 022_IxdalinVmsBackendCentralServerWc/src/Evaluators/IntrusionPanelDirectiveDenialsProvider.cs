/*
 * Adds eight intrusion panel operation directives after the logical tree Access check inherited
 * from its base. The operation flags do not depend on the entity: they come from the user group's
 * first UserGroupDirectiveObject. So for a given group every intrusion panel gets the same
 * operation flags, and only Access varies by entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Evaluators
{
    internal class IntrusionPanelDirectiveDenialsProvider : AccessByLogicalTreeDirectiveDenialsProvider
    {
        /// <summary>
        /// Listed in the order Directives appends them and Permissions adds their flags; both must
        /// keep this order so flag positions match directives.
        /// </summary>
        private readonly Directive[] additionalDirectives =
        {
            Directive.IntrusionPanelArmAreas,
            Directive.IntrusionPanelForceArmAreas,
            Directive.IntrusionPanelDisarmAreas,
            Directive.IntrusionPanelSilenceBellsForAreas,
            Directive.IntrusionPanelUnlockDoors,
            Directive.IntrusionPanelSecureAndUnsecureDoors,
            Directive.IntrusionPanelCycleDoors,
            Directive.IntrusionPanelBypassPoints
        };

        internal override Directive[] Directives
        {
            // Builds a new array on each read, with the base Access entry first and then
            // additionalDirectives.
            get { return base.Directives.Concat(additionalDirectives).ToArray(); }
        }

        internal override bool[] Permissions(InternalEntity entity, UserGroupBaseDataObject userGroup)
        {
            // Starts with the single Access flag, so the result has nine entries, matching
            // Directives.
            var permissions = new List<bool>(base.Permissions(entity, userGroup));
            // Uses the first UserGroupDirectiveObject among the group's directive objects.
            // Without one, every operation flag is added as not permitted.
            var userGroupPermissions = userGroup.DirectiveObjects.FirstOrDefault(dirObj => dirObj is UserGroupDirectiveObject) as UserGroupDirectiveObject;
            if (userGroupPermissions != null)
            {
                foreach (Directive directive in additionalDirectives)
                {
                    permissions.Add(GetPermission(directive, userGroupPermissions));
                }
            }
            else
            {
                permissions.AddRange(additionalDirectives.Select(directive => false));
            }

            return permissions.ToArray();
        }

        /// <summary>
        /// Maps one directive to the matching flag of the directive object; Access and any
        /// directive not listed throw ArgumentOutOfRangeException.
        /// </summary>
        private static bool GetPermission(Directive directive, UserGroupDirectiveObject userGroupPermissions)
        {
            switch (directive)
            {
                case Directive.IntrusionPanelArmAreas:
                    return userGroupPermissions.IntrusionPanelArmAreas;
                case Directive.IntrusionPanelForceArmAreas:
                    return userGroupPermissions.IntrusionPanelForceArmAreas;
                case Directive.IntrusionPanelDisarmAreas:
                    return userGroupPermissions.IntrusionPanelDisarmAreas;
                case Directive.IntrusionPanelSilenceBellsForAreas:
                    return userGroupPermissions.IntrusionPanelSilenceBellsForAreas;
                case Directive.IntrusionPanelUnlockDoors:
                    return userGroupPermissions.IntrusionPanelUnlockDoors;
                case Directive.IntrusionPanelSecureAndUnsecureDoors:
                    return userGroupPermissions.IntrusionPanelSecureAndUnsecureDoors;
                case Directive.IntrusionPanelCycleDoors:
                    return userGroupPermissions.IntrusionPanelCycleDoors;
                case Directive.IntrusionPanelBypassPoints:
                    return userGroupPermissions.IntrusionPanelBypassPoints;
                default:
                    throw new ArgumentOutOfRangeException("directive");
            }
        }
    }
}
