using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Frontend.Framework.Wpf;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Validator;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.GlobalChapPassword;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.GlobalChapPassword
{
    /// <summary>Reads the dialog's model from the configuration and saves it back (in the models' namespace, the
    /// one all its callers name: 132's provider names no other).</summary>
    public interface IGlobalChapPasswordEditorModelProvider
    {
        GlobalChapPasswordEditorModel Model { get; }

        void Save(GlobalChapPasswordEditorModel model);
    }
}

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.GlobalChapPassword
{
    /// <summary>Sets the CHAP password on the devices, reporting each device's status as it goes.</summary>
    public interface IChapPasswordService
    {
        bool IsChapPasswordAlreadySetOrNotSupported(IEnumerable<DeviceDataModel> dataModels, string globalChapPassword);

        Task SetChapPasswordAsync(string chapPassword, IEnumerable<DeviceDataModel> dataModels,
            Action<DeviceDataModel, ChapPasswordStatus, string> setChapPasswordStatus, CancellationToken cancellationToken);

        void CancelExecution();
    }

    public interface IGlobalChapPasswordEditorViewModelFactory
    {
        ModelWrapperViewModel<GlobalChapPasswordEditorModel> CreateGlobalChapPasswordEditorViewModel(
            IGlobalChapPasswordEditorModelProvider editorModelProvider,
            IChapPasswordValidator passwordValidator,
            IChapPasswordService chapPasswordService);
    }
}
