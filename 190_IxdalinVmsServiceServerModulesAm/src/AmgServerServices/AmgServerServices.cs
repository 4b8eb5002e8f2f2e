using System;
using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Core.AmgInterface;
using Ixdalin.Vms.Shared.Sequences;
using ICamera = Ixdalin.Cctv.DeviceApi.ICamera;

namespace Ixdalin.Vms.Service.Server.Modules.Amg.AmgServerServices
{
    /// <summary>What the AMG sequences need of the analog monitor group server component.</summary>
    public interface IAmgServerService
    {
        AmgShowLiveResult ShowLiveCam(Guid cameraId, IAmgMonitorPosition pos);
        bool CameraCanBeHwDecoded(ICamera camera);
        bool IsPositionValid(IAmgMonitorPosition pos);
        /// <summary>Marks the position as held by the running sequence (Guid.Empty: by none).</summary>
        void SetSequenceId(IAmgMonitorPosition onPos, Guid sequenceId);
        Guid GetSequenceAssigned(IAmgMonitorPosition onPos);
        /// <summary>Sends the group's changed monitors to the decoders and the clients.</summary>
        void UpdateAmgServerMatrix(Guid amgId);
    }

    /// <summary>Finds running sequences, and the one shown on a monitor position.</summary>
    public interface IAmgSequenceDiscoveryService : ISequenceDiscoveryService
    {
        ISequence Find(IAmgMonitorPosition pos);
    }

    public interface IAmgSequenceOperandFactory
    {
        ISequenceOperand CreateOperand(IAmgMonitorPosition pos, IEnumerable<IAmgMonitorPosition> allowedPositions);
    }
}
