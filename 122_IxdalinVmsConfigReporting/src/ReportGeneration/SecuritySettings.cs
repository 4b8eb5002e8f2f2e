/*
 * Produces one report row per user group showing its password and account lockout policy.
 * GetGroups filters the broker's user groups, dropping system groups and four-eyes groups.
 * Generate turns each remaining group into nine cells matching ColumnNames. For each policy with
 * an enable flag, the value is printed only when the flag is set; otherwise the formatted false
 * value stands in its place.
 */
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Config.Reporting.Resources;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.Reporting.ReportGeneration {
  internal class SecuritySettings : IReportGenerator {
    /// <summary>
    /// The order must match the nine cells built in Generate.
    /// </summary>
    private static readonly string[] ColumnNames = {
                                              Resource.ColNamesSecuritySettingsGroup,
                                              Resource.ColNamesSecuritySettingsEnforcePasswordComplexity,
                                              Resource.ColNamesSecuritySettingsMinimumPasswordLength,
                                              Resource.ColNamesSecuritySettingsMaximumPasswordAge,
                                              Resource.ColNamesSecuritySettingsUsedPasswordsNumber,
                                              Resource.ColNamesSecuritySettingsMaximumInvalidLogonAttempts,
                                              Resource.ColNamesSecuritySettingsDisableOfflineClientFeature,
                                              Resource.ColNamesSecuritySettingsAccountLockoutDuration,
                                              Resource.ColNamesSecuritySettingsAccountLockoutCounterReset
                                            };

    public ReportData Generate(ReportParameters parameters) {
      // The LINQ pipeline is deferred, so filtering and formatting run when the rows are
      // enumerated, not at this line.
      var groupRows = GetGroups((ObjectRepository.ObjectBroker)parameters.CurrentBroker)
                      .Select(group => new {
                                             group, 
                                             securitySettings = group.SecuritySettings
                                           })
                      .Select(b => new[] {
                               b.group.DisplayName,
                               ReportingHelper.ToString(b.securitySettings.PasswordComplexityCheckEnabled),
                               b.securitySettings.MinimumPasswordLengthEnabled ? ReportingHelper.ToString(b.securitySettings.MinimumPasswordLength) : ReportingHelper.ToString(false),
                               b.securitySettings.MaximumPasswordAgeCheckEnabled ? ReportingHelper.ToString(b.securitySettings.MaximumPasswordAgeInDays) : ReportingHelper.ToString(false),
                               b.securitySettings.PasswordHistoryEnabled ? ReportingHelper.ToString(b.securitySettings.PasswordHistoryCapacity) : ReportingHelper.ToString(false),
                               b.securitySettings.AccountLockoutThresholdEnabled ? ReportingHelper.ToString(b.securitySettings.AccountLockoutThreshold) : ReportingHelper.ToString(false),
                               ReportingHelper.ToString(b.securitySettings.OfflineClientDisabled),
                               b.securitySettings.AccountLockoutDurationEnabled ? ReportingHelper.ToString(b.securitySettings.AccountLockoutDurationInMinutes) : ReportingHelper.ToString(false),
                               b.securitySettings.AccountLockoutCounterResetTimeSpanEnabled ? ReportingHelper.ToString(b.securitySettings.AccountLockoutCounterResetTimeSpanInMinutes) : ReportingHelper.ToString(false),
                             });
      
      return new ReportData(Resource.SecuritySettingsDialogTitle, groupRows, ColumnNames);
    }

    /// <summary>
    /// The typed range variable inserts a Cast, so a broker element that is not a
    /// UserGroupBaseDataObject throws during enumeration. Only non-system groups that are not
    /// four-eyes groups pass the filter.
    /// </summary>
    private static IEnumerable<UserGroupBaseDataObject> GetGroups(ObjectRepository.ObjectBroker internalBroker) {
      return from UserGroupBaseDataObject userGroup in internalBroker[typeof (UserGroupBaseDataObject)]
             where userGroup.UserGroupType != UserGroupType.System
                   && !(userGroup is FourEyesGroupDataObject)
             select userGroup;
    }
  }
}
