/*
 * Applies a CHAP password to E-Series, E-Bracket and expansion-unit storage through IEseriesProxy,
 * with one call per distinct network address. Device models are grouped by NetworkAddress, and
 * only the first model of each group is checked, sent and reported through the status callback.
 * The work runs synchronously and the method returns an already completed task, so callers that
 * await it get no asynchrony.
 */
using Ixdalin.Utilities;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.GlobalChapPassword;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Ixdalin.Vms.Config.VcsConfigurator.GlobalChapPassword
{
    /// <summary>
    /// Provides method for setting chap password to iSCSI types of ESeries devices.
    /// </summary>
    public class EseriesChapPasswordSetter : IChapPasswordSetter
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(EseriesChapPasswordSetter));
        private readonly IEseriesProxy eSeriesProxy;

        /// <summary>
        /// Initializes a new instance of the <see cref="EseriesChapPasswordSetter" /> class.
        /// </summary>
        /// <param name="eSeriesProxy">ESeriesProxy object.</param>
        public EseriesChapPasswordSetter(IEseriesProxy eSeriesProxy)
        {
            this.eSeriesProxy = eSeriesProxy ?? throw new ArgumentNullException(nameof(eSeriesProxy));
        }

        /// <inheritdoc cref="IChapPasswordSetter.WorksWith"/>
        public bool WorksWith(ChapPasswordDeviceTypes deviceType)
        {
            // Accepts the main and standby variants of all three storage families; every other
            // type is left to other setters or reported unsupported by ChapPasswordService.
            return deviceType == ChapPasswordDeviceTypes.ESeriesMain ||
                   deviceType == ChapPasswordDeviceTypes.ESeriesStandby ||
                   deviceType == ChapPasswordDeviceTypes.EBracketStandby ||
                   deviceType == ChapPasswordDeviceTypes.EBracketMain ||
                   deviceType == ChapPasswordDeviceTypes.ExpansionUnitStandby ||
                   deviceType == ChapPasswordDeviceTypes.ExpansionUnitMain;
        }

        /// <inheritdoc cref="IChapPasswordSetter.SetChapPasswordAsync"/>>
        public Task SetChapPasswordAsync(string chapPassword, IEnumerable<DeviceDataModel> dataModels, Action<DeviceDataModel, ChapPasswordStatus, string> setChapPasswordStatus, CancellationToken cancellationToken)
        {
            // Main and standby units that share an address are updated by a single proxy call, and
            // only the first model in each group receives a status.
            var deviceGroups = dataModels.GroupBy(x => x.NetworkAddress);
            foreach (var deviceGroup in deviceGroups)
            {
                var dataModel = deviceGroup.First();
                try
                {
                    // The type is checked again for each group because a caller can pass a mixed
                    // list. Groups that do not match are logged and get no status.
                    if (!WorksWith(dataModel.ChapPasswordDeviceType))
                    {
                        Logger.Info($"{dataModel.DeviceTypeDisplayName} chap password can not be set.");
                        continue;
                    }

                    // Cancellation is checked once per address group, so the group in progress
                    // still finishes its proxy call.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return Task.CompletedTask;
                    }

                    // A device that already holds the requested password is reported as UpdateSkip
                    // and is not contacted.
                    if (dataModel.ChapPassword == chapPassword)
                    {
                        setChapPasswordStatus?.Invoke(dataModel, ChapPasswordStatus.UpdateSkip, chapPassword);
                        continue;
                    }

                    // The stored admin password authenticates the connection. A false result,
                    // which includes a device that could not be reached, is reported as
                    // UpdateFailed.
                    var setSuccess = eSeriesProxy.SetChapPassword(dataModel.NetworkAddress, dataModel.Password, chapPassword);
                    if (!setSuccess)
                    {
                        Logger.Info($"Set Chap Password on {dataModel.DeviceDisplayName} failed.");
                    }

                    setChapPasswordStatus?.Invoke(dataModel, setSuccess ? ChapPasswordStatus.UpdateSuccess : ChapPasswordStatus.UpdateFailed, chapPassword);
                }
                catch (Exception ex) when (!ExceptionHandler.IsCritical(ex))
                {
                    // A non-critical exception, as judged by ExceptionHandler.IsCritical, ends
                    // only this group: it is reported as UpdateFailed and the loop moves on.
                    Logger.Warn($"Failed to set chap password on {dataModel.DeviceDisplayName}. Exception: {ex}");
                    setChapPasswordStatus?.Invoke(dataModel, ChapPasswordStatus.UpdateFailed, chapPassword);
                }
            }

            return Task.CompletedTask;
        }
    }
}
