/*
 * Turns per-group permission flags into compact denial bit masks for a list of entities. A
 * subclass supplies the directive list and, for one entity and one user group, a flag per
 * directive in the same order. CreateDirectiveDenialBytes asks for those flags group by group and
 * sets one bit per denying group in the mask of each directive. CreateEntityDirectiveDenials then
 * collects the masks of only those entities that have any denial.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Evaluators
{
    internal abstract class DirectiveDenialsProvider
    {
        internal abstract Directive[] Directives { get; }

        internal abstract bool[] Permissions(InternalEntity entity, UserGroupBaseDataObject userGroup);

        internal virtual DenialBytes[] CreateDirectiveDenialBytes(UserGroupBaseDataObject[] usrGrpDo, InternalEntity entity)
        {
            int userGroupCount = usrGrpDo.Length;
            var denials = new DenialBytes[Directives.Length];

            for (int i = 0; i < denials.Length; i++)
            {
                // One bit per user group, rounded up to whole bytes: 10 groups give (10-1)/8+1 = 2
                // bytes, and no groups give an empty mask. New arrays are zero-filled, so every
                // bit starts as not denied.
                var denialBytes = new DenialBytes { DenialMask = new byte[userGroupCount > 0 ? (userGroupCount - 1) / 8 + 1 : 0] };
                denialBytes.DenialMask.Initialize();
                denials[i] = denialBytes;
            }

            int byteIndex = 0;
            int bitIndex = 0;
            bool anyDenied = false;

            for (int groupIndex = 0; groupIndex < userGroupCount; groupIndex++)
            {
                bool[] permissions = Permissions(entity, usrGrpDo[groupIndex]);
                // Flags are matched to Directives by position, so a length mismatch is rejected.
                if (permissions.Length != Directives.Length)
                {
                    throw new InvalidOperationException(string.Format(
                        "Incorrect implementation in Type {0}: count of \"Directives\" and \"Permissions({1}, {2})\" is {3}/{4}! (must be equal)",
                        GetType().Name, entity.Entity.DisplayName, usrGrpDo[groupIndex].DisplayName, Directives.Length, permissions.Length));
                }

                for (int directiveIndex = 0; directiveIndex < permissions.Length; directiveIndex++)
                {
                    if (!permissions[directiveIndex])
                    {
                        // Group i lands at byte i/8, bit i%8: group 9 sets bit 1 of byte 1, value
                        // 0x02.
                        denials[directiveIndex].DenialMask[byteIndex] |= (byte)(1 << bitIndex);
                        anyDenied = true;
                    }
                }

                bitIndex++;
                if (bitIndex == 8)
                {
                    byteIndex++;
                    bitIndex = 0;
                }
            }

            // Null means no group is denied anything on this entity, which is also the result when
            // the group list or the directive list is empty.
            if (!anyDenied)
            {
                return null;
            }

            return denials;
        }

        internal virtual IList<EntityDirectiveDenials> CreateEntityDirectiveDenials(UserGroupBaseDataObject[] userGroups, IEnumerable<InternalEntity> entities)
        {
            var result = new List<EntityDirectiveDenials>();
            foreach (InternalEntity entity in entities)
            {
                DenialBytes[] denials = CreateDirectiveDenialBytes(userGroups, entity);
                // Entities with no denial get no entry at all.
                if (denials != null)
                {
                    result.Add(new EntityDirectiveDenials { EntityId = entity.Id, Denials = denials });
                }
            }

            return result;
        }
    }
}
