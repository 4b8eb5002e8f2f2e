using System;
using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi;
using ICamera = Ixdalin.Cctv.DeviceApi.ICamera;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup
{
    /// <summary>Starts, controls and ends the sequences shown on group monitors.</summary>
    internal interface IAmgSequenceManager
    {
        bool CanCreateSequence(InstanceId sequenceSeed);
        bool CanCreateAutomatedSequence(IEnumerable<InstanceId> cameraIds);
        AmgSequenceActionResult CreateNewSequence(InstanceId sequenceGuid, IAmgMonitorPosition displayPosition, IEnumerable<IAmgMonitorPosition> allowedPositions);
        AmgSequenceActionResult CreateNewAutomatedSequence(string displayName, IEnumerable<InstanceId> cameraIds, IAmgMonitorPosition displayPosition, IEnumerable<IAmgMonitorPosition> allowedPositions, int userDwellTime);
        void UnloadAllSequences();
        void PauseAllSequences();
        void RestartAllSequences();
        void CheckAndStopSequence(IAmgMonitorPosition pos);
        void CheckAndStopSequence(Guid runtimeId);
        void ControlSequence(AmgSequenceCommand cmd, IAmgMonitorPosition pos);
        void ControlSequence(AmgSequenceCommand cmd, Guid runtimeId);
        IEnumerable<Guid> GetRunningSequences(Guid sequenceSeed);
        Guid GetRunningSequence(IAmgMonitorPosition pos);
        Guid GetSequenceSeed(Guid runtimeId);
    }

    /// <summary>Gives the data of a camera a monitor group shows.</summary>
    internal interface ICameraDataProvider
    {
        AmgCameraData GetCameraDataWithPermissionsCheck(ICamera camera, Guid userId, Guid serverId);
        AmgCameraData GetCameraData(ICamera camera, Guid userId);
        void UpdateEncoder(ICamera encoder, AmgCameraData cameraData);
    }
}
