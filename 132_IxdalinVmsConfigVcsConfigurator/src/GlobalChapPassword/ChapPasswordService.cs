/*
 * Routes a global CHAP password to the setters that handle each device type, and reports devices
 * that no setter accepts. IsChapPasswordAlreadySetOrNotSupported decides whether any device still
 * needs the password. SetChapPasswordAsync groups device models by ChapPasswordDeviceType and
 * hands each group to the first setter whose WorksWith accepts that type, awaiting it before the
 * next group starts. CancelExecution forwards to setters that implement ICancelExecution, and
 * SetChapPasswordAsync also stops between setters once its token is cancelled.
 */
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.GlobalChapPassword;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.GlobalChapPassword;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Ixdalin.Vms.Config.VcsConfigurator.GlobalChapPassword
{
    /// <summary>
    /// Provides method for setting chap password to iSCSI type devices.
    /// </summary>
    public class ChapPasswordService : IChapPasswordService
    {
        /// <summary>
        /// Order matters: for each device type, only the first setter in this sequence that accepts
        /// it is used.
        /// </summary>
        private readonly IEnumerable<IChapPasswordSetter> chapPasswordSetters;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChapPasswordService" /> class.
        /// </summary>
        /// <param name="chapPasswordSetters">An enumerable list of chap password setters.</param>
        public ChapPasswordService(IEnumerable<IChapPasswordSetter> chapPasswordSetters)
        {
            this.chapPasswordSetters = chapPasswordSetters ?? throw new ArgumentNullException(nameof(chapPasswordSetters));
        }
        
        /// <inheritdoc cref="IChapPasswordService.IsChapPasswordAlreadySetOrNotSupported"/>
        public bool IsChapPasswordAlreadySetOrNotSupported(IEnumerable<DeviceDataModel> dataModels, string globalChapPassword)
        {
            // A null global password counts as not set, so the caller sees work to do; an empty
            // one is answered with true.
            if (globalChapPassword == null)
            {
                return false;
            }

            if (globalChapPassword == string.Empty)
            {
                return true;
            }

            // Unsupported devices are ignored. Example: global "abc" with devices {"abc",
            // supported} and {"xyz", unsupported} returns true, and marking the second one
            // supported makes it return false. An empty device list returns true.
            foreach (var datamodel in dataModels)
            {
                if (datamodel.ChapPassword != globalChapPassword && datamodel.IsSupported)
                {
                    return false;
                }
            }

            return true;
        }

        /// <inheritdoc cref="IChapPasswordSetter.SetChapPasswordAsync"/>>
        public async Task SetChapPasswordAsync(string chapPassword, IEnumerable<DeviceDataModel> dataModels, Action<DeviceDataModel, ChapPasswordStatus, string> setChapPasswordStatus, CancellationToken cancellationToken)
        {
            // Each group goes whole to one setter, so a setter only receives devices of a single
            // type.
            var deviceGroups = dataModels.GroupBy(x => x.ChapPasswordDeviceType);
            
            foreach (var deviceGroup in deviceGroups)
            {
                bool handled = false;
                foreach (var chapPasswordSetter in chapPasswordSetters)
                {
                    // Cancellation is checked before each setter is tried. A group already handed
                    // over runs to its end, and after cancellation the remaining groups get no
                    // status at all.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    if (chapPasswordSetter.WorksWith(deviceGroup.Key))
                    {
                        handled = true;
                        await chapPasswordSetter.SetChapPasswordAsync(chapPassword, deviceGroup, setChapPasswordStatus, cancellationToken);
                        break;
                    }
                }

                // Each device whose type no setter accepts is reported as NotSupported with the
                // requested password. The callback may be null.
                if (!handled)
                {
                    foreach (var device in deviceGroup)
                    {
                        setChapPasswordStatus?.Invoke(device, ChapPasswordStatus.NotSupported, chapPassword);
                    }
                }
            }
        }

        /// <inheritdoc cref="ICancelExecution.CancelExecution"/>>
        public void CancelExecution()
        {
            foreach (var chapPasswordSetter in chapPasswordSetters)
            {
                if (chapPasswordSetter is ICancelExecution cancellableChapPasswordSetter)
                {
                    cancellableChapPasswordSetter.CancelExecution();
                }
            }
        }
    }
}
