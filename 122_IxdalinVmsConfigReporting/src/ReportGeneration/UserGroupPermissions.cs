/*
 * Builds a user group permission matrix. The header is a user group column followed by the display
 * name of every company user group and plain user group, sorted by display name. Each company user
 * group gets one row whose cells state, for each column group, whether its config permissions
 * directive allows that group.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ixdalin.Vms.Config.Reporting.Resources;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.Reporting.ReportGeneration
{
    internal class UserGroupPermissions : IReportGenerator
    {
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "ORR Parameter is checked by constructor")]
        public ReportData Generate(ReportParameters parameters)
        {
            List<IEnumerable<string>> data = new List<IEnumerable<string>>();

            // Sorting happens before filtering, and both the header and every row iterate this
            // same array, so columns and cells stay in the same order.
            var allRights = parameters
                .CurrentBroker[typeof(UserGroupBaseDataObject)]
                .Sort("DisplayName")
                .ToArray<UserGroupBaseDataObject>()
                .Where(t => t.UserGroupType == UserGroupType.CompanyUserGroup || t.UserGroupType == UserGroupType.UserGroup)
                .ToArray();

            var headerRow = new List<string> { Resource.ColNameUserGroup };
            headerRow.AddRange(allRights.Select(t => t.DisplayName));

            foreach (var rowGroup in allRights)
            {
                // Plain user groups appear only as columns, never as rows.
                if (rowGroup.UserGroupType == UserGroupType.CompanyUserGroup)
                {
                    var directive = parameters.CurrentBroker[typeof(ConfigPermissionsDirectiveObject)].Filter("Target", rowGroup).GetFirst<ConfigPermissionsDirectiveObject>();
                    var row = new List<string> { rowGroup.DisplayName };
                    // When no directive targets the group, the Where yields nothing and the row
                    // holds only the name. Admin groups get every cell true without reading
                    // AllowedGroups; for other groups, a cell is true only if AllowedGroups
                    // contains the column group.
                    row.AddRange(allRights
                        .Where(coloumnGroup => directive != null)
                        .Select(coloumnGroup => new { coloumnGroup, hasAccess = rowGroup is UserGroupAdminDataObject || directive.AllowedGroups.Contains(coloumnGroup) })
                        .Select(b => ReportingHelper.ToString(b.hasAccess)));

                    data.Add(row);
                }
            }

            return new ReportData(Resource.UserGroupPermissionsDialogTitle, data, headerRow);
        }
    }
}
