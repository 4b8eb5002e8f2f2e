/*
 * Builds a report with one row per user in each user group, so a user in two groups gets two rows.
 * Generate walks every user group in the current broker and looks each member up by id in the
 * latest broker. Names and description come from the group's child entry, while account state and
 * the password flag come from the latest broker's object. CreateMapping is called on the four-eyes
 * mapper before any Get4EyesGroups lookup.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.Config.Reporting.Resources;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.Reporting.ReportGeneration
{
    internal class ConfiguredUser : IReportGenerator
    {
        /// <summary>
        /// Seven headers, in the same order as the values in each row array.
        /// </summary>
        private static readonly string[] ColNames =
        {
            Resource.ColNameUserName,
            Resource.ColNameUserFullName,
            Resource.ColNameUserDescription,
            Resource.ColNameUserGroup,
            Resource.ColNameUserFourEyesGroups,
            Resource.ColNameUserAccountEnabled,
            Resource.ColNameUserMustChangePassword
        };
        public ReportData Generate(ReportParameters parameters)
        {
            var rows = new List<IEnumerable<string>>();
            var fourEyesMapper = new FourEyeGroupMapper(parameters.LatestBroker);
            // The mapping is built once before the loops and reused for every row.
            fourEyesMapper.CreateMapping();
            foreach (UserGroupDataObject dataObject in parameters.CurrentBroker[typeof(UserGroupDataObject)])
            {
                foreach (UserDataObject child in dataObject.Users)
                {
                    // A member that cannot be found in the latest broker gets no row at all.
                    var userDataObject = parameters.LatestBroker.GetObjectById<UserDataObject>(child.DataObjectId);

                    if (userDataObject != null)
                    {
                        // With no user profile, the account-state cell is empty and the password
                        // flag is reported as false.
                        rows.Add(new[] {
                            child.DisplayName,
                            child.FullName,
                            child.Description,
                            dataObject.DisplayName,
                            fourEyesMapper.Get4EyesGroups(dataObject.DisplayName),
                            userDataObject.UserProfile != null
                                ? GetUserProfileAccountStateResourceString(userDataObject.UserProfile.AccountDisabledUntilUtcTime)
                                : string.Empty,
                            ReportingHelper.ToString(userDataObject.UserProfile?.UserMustChangePasswordAtNextLogon ?? false)
                        });
                    }
                }
            }

            return new ReportData(Resource.ConfiguredUsersTitle, rows, ColNames);
        }

        /// <summary>
        /// MinValue means enabled and MaxValue means permanently disabled. Any time in between
        /// means temporarily disabled while it is at or after the current UTC time, and enabled
        /// once it has passed. For example, an hour from now gives temporarily disabled, and an
        /// hour ago gives enabled.
        /// </summary>
        private static string GetUserProfileAccountStateResourceString(DateTime accountDisabledUntilUtcDateTime)
        {
            if (accountDisabledUntilUtcDateTime == DateTime.MinValue)
            {
                return Resource.AccountStateEnabled;
            }

            if (accountDisabledUntilUtcDateTime == DateTime.MaxValue)
            {
                return Resource.AccountStateDisabled;
            }

            if (accountDisabledUntilUtcDateTime < DateTime.MaxValue && accountDisabledUntilUtcDateTime > DateTime.MinValue)
            {
                return accountDisabledUntilUtcDateTime >= DateTime.UtcNow
                    ? Resource.AccountStateTemporaryDisabled
                    : Resource.AccountStateEnabled;
            }

            return string.Empty;
        }
    }
}
