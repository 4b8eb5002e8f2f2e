using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.GlobalChapPassword;

namespace Ixdalin.Vms.Config.VcsConfigurator.GlobalChapPassword
{
    /// <summary>Sets the iSCSI CHAP password on the devices of the types it works with.</summary>
    public interface IChapPasswordSetter
    {
        bool WorksWith(ChapPasswordDeviceTypes deviceType);

        Task SetChapPasswordAsync(string chapPassword, IEnumerable<DeviceDataModel> dataModels,
            Action<DeviceDataModel, ChapPasswordStatus, string> setChapPasswordStatus, CancellationToken cancellationToken);
    }

    /// <summary>A CHAP password setter whose running work can be cancelled.</summary>
    public interface ICancelExecution
    {
        void CancelExecution();
    }

    /// <summary>Sets the CHAP password on an E-Series storage.</summary>
    public interface IEseriesProxy
    {
        bool SetChapPassword(string networkAddress, string adminPassword, string chapPassword);
    }
}
