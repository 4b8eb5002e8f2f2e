/*
 * Formatting helpers that turn values into report cell strings, plus a few lookups shared by the
 * report generators. Overload resolution picks the format from the argument's static type: int
 * uses invariant culture, bool maps to the localized True/False resources, TimeSpan uses its
 * default format, and anything else falls back to object, where null becomes an empty cell.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Config.Reporting.Resources;
using Ixdalin.Vms.Core;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.Reporting.ReportGeneration
{
    static class ReportingHelper
    {
        /// <summary>
        /// Standard short date pattern of the current culture.
        /// </summary>
        private const string DayFormat = "d";
        /// <summary>
        /// Printed for an end time of TimeSpan.Zero, so a period ending at midnight reads as
        /// 24:00:00 rather than 00:00:00.
        /// </summary>
        private const string FullDay = "24:00:00";
        public const string CamerasListSeparator = ", ";
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ReportingHelper));

        public static string ToString(object obj)
        {
            if (obj == null)
            {
                return string.Empty;
            }

            return obj.ToString();
        }

        public static string ToString(int i)
        {
            return i.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToString(bool b)
        {
            return b ? Resource.True : Resource.False;
        }

        public static string ToString(TimeSpan ts)
        {
            return ts.ToString();
        }

        /// <summary>
        /// Returns an empty cell whenever showValue is false, whatever obj holds. The bool variant
        /// below does the same, so bool values still get the localized text.
        /// </summary>
        public static string ToString(object obj, bool showValue)
        {
            if (!showValue)
            {
                return string.Empty;
            }

            return ToString(obj);
        }

        public static string ToString(bool obj, bool showValue)
        {
            if (!showValue)
            {
                return string.Empty;
            }

            return ToString(obj);
        }

        public static string EndTimeToString(TimeSpan endTime)
        {
            return endTime == TimeSpan.Zero ? FullDay : endTime.ToString();
        }

        public static string DateToString(DateTime date)
        {
            return date.ToString(DayFormat);
        }

        /// <summary>
        /// Only Lifo and Fifo have texts; any other value gives an empty cell.
        /// </summary>
        public static string ToLocalisedString(AlarmMode alarmMode)
        {
            switch (alarmMode)
            {
                case AlarmMode.Lifo:
                    return Resource.AlarmModeLifo;
                case AlarmMode.Fifo:
                    return Resource.AlarmModeFifo;
                default:
                    return string.Empty;
            }
        }

        public static string GetDeviceNetworkAddress(CoreDataObject device)
        {
            var networkDevice = device as INetworkDevice;
            // Devices that do not implement INetworkDevice get an empty address cell.
            return networkDevice == null ? string.Empty : networkDevice.NetworkAddress;
        }

        /// <summary>
        /// A lazy iterator that queries the broker again on each enumeration. Admin groups are
        /// skipped unless retrieveAdminGroup is true, and OperatorClient groups are always skipped.
        /// </summary>
        public static IEnumerable<UserGroupBaseDataObject> RetrieveDevicePermissionsGroups(IObjectBroker broker, bool retrieveAdminGroup = false)
        {
            foreach (UserGroupBaseDataObject s in broker[typeof(UserGroupBaseDataObject)])
            {
                if (retrieveAdminGroup || !(s is UserGroupAdminDataObject))
                {
                    if (s.UserGroupType != UserGroupType.OperatorClient)
                    {
                        yield return s;
                    }
                }
            }
        }

        public static string GetProductVersionString()
        {
            Version productVersion;
            // When ProductVersion is not a plain numeric version, major and minor come from the
            // first two dot-separated parts. For 7.5 beta, the parts are 7 and 5 beta: 7 parses, 5
            // beta fails, TryParse resets minor to 0, a warning is logged, and 7.0 is used. A
            // single part leaves both at 0 and logs no warning.
            if (!Version.TryParse(Application.ProductVersion, out productVersion))
            {
                int major = 0;
                int minor = 0;
                var versionNumbers = new List<string>(Application.ProductVersion.Split('.').Select((string number) => { return number.Trim(); }));
                if (versionNumbers.Count > 1)
                {
                    if (!int.TryParse(versionNumbers[0], out major) || !int.TryParse(versionNumbers[1], out minor))
                    {
                        Logger.Warn("Application.ProductVersion " + Application.ProductVersion + " could not be parsed!");
                    }
                }

                productVersion = new Version(major, minor);
            }

            // Produces major.minor, then the build name resource and the full raw ProductVersion
            // in parentheses; for example, 12.3.45 gives 12.3 ( name 12.3.45 ), with the resource
            // text as name.
            return string.Format("{0}.{1} ( {2} {3} )", productVersion.Major, productVersion.Minor, Resource.ProductBuildName, Application.ProductVersion);
        }
    }
}
