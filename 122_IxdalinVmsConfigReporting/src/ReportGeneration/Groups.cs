/*
 * Builds the user groups report, with one row per user group base object in the current broker,
 * four-eyes groups included. Each row has the name, a localized type, a four-eyes flag, the
 * description, the language, the logon schedule and, only for plain user groups, the LDAP group.
 * Type and language text come from the two private helpers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Ixdalin.Vms.Config.Reporting.Resources;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.Reporting.ReportGeneration
{
    internal class Groups : IReportGenerator
    {
        /// <summary>
        /// Seven headers, in the order the row array is filled.
        /// </summary>
        private static readonly string[] ColNames =
        {
            Resource.ColNameUserGroup,
            Resource.ColNameUserGroupType,
            Resource.ColNameUserGroupDual,
            Resource.ColNameUserDescription,
            Resource.ColNameLanguage,
            Resource.ColNameSchedule,
            Resource.ColNameLdapUserGroup
        };

        public ReportData Generate(ReportParameters parameters)
        {
            var rows = new List<IEnumerable<string>>();
            foreach (UserGroupBaseDataObject dataObject in parameters.CurrentBroker[typeof(UserGroupBaseDataObject)])
            {
                // Only UserGroupDataObject carries an LDAP group. For other kinds this is null and
                // the LDAP cell is empty.
                var userGroupDataObject = dataObject as UserGroupDataObject;

                // The dual column is true exactly when the object is a FourEyesGroupDataObject.
                rows.Add(new[]
                {
                    dataObject.DisplayName,
                    GetUserGroupType(dataObject),
                    ReportingHelper.ToString(dataObject is FourEyesGroupDataObject),
                    dataObject.Description,
                    GetLanguage(dataObject),
                    dataObject.LogonTaskSchedule.DisplayName,
                    userGroupDataObject == null ? string.Empty : userGroupDataObject.LdapUserGroup
                });
            }

            return new ReportData(Resource.GroupsDialogTitle, rows, ColNames);
        }

        /// <summary>
        /// Maps the three known group types to resource text; any other value gives an empty cell.
        /// </summary>
        private static string GetUserGroupType(UserGroupBaseDataObject group)
        {
            switch (group.UserGroupType)
            {
                case UserGroupType.Remote:
                    return Resource.UserGroupTypeRemote;
                case UserGroupType.Multisite:
                    return Resource.UserGroupTypeMultisite;
                case UserGroupType.Local:
                    return Resource.UserGroupTypeLocal;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// A missing Language value, or one resolving to the invariant culture, is shown as the
        /// system language. Otherwise the first word of the culture's display name is used, so
        /// "German (Germany)" yields "German".
        /// </summary>
        private static string GetLanguage(UserGroupBaseDataObject o)
        {
            // A stored value that is not a string makes this cast throw InvalidCastException.
            var cultureString = (string)o.UserProfile.Read("Language", null);

            if (cultureString == null)
            {
                return Resource.UserGroupSystemLanguageName;
            }

            // A neutral name such as "de" becomes the specific culture de-DE. An unknown name
            // throws CultureNotFoundException.
            var currentCulture = CultureInfo.CreateSpecificCulture(cultureString);
            if (currentCulture.Equals(CultureInfo.InvariantCulture))
            {
                return Resource.UserGroupSystemLanguageName;
            }

            var displayName = currentCulture.DisplayName.Split(' ');
            return displayName.Length == 0 ? string.Empty : displayName[0];
        }
    }
}
