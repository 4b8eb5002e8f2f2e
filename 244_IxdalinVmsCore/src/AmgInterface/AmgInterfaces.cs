/*
 * Declares the remote contract of the analog monitor group server and the path its state changes
 * take to subscribers. Callers send commands and queries through IAmgServerComponent, mostly keyed
 * by a logical monitor number. An IAmgEventHandler registers with IAmgStatePublisher and is called
 * with the group's AmgStatusContainer on each change. AmgEventHandler derives from
 * MarshalByRefObject, so it is passed by reference across remoting boundaries, and it re-raises
 * each call as a plain .NET event.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Utilities;

namespace Ixdalin.Vms.Core.AmgInterface
{
    /// <summary>The analog monitor group server component as remote clients (operator clients, keyboards) reach it.</summary>
    public interface IAmgServerComponent
    {
        /// <summary>
        /// The outcome is an AmgShowLiveResult value, so a failure comes back as a result code
        /// rather than as a bool.
        /// </summary>
        AmgShowLiveResult ShowLiveCam(InstanceId camera, int logicalMonitorNumber);
        AmgSequenceActionResult ShowSequence(InstanceId sequenceSeed, int logicalMonitorNumber, IEnumerable<IAmgMonitorPosition> allowedPositions);
        AmgSequenceActionResult ShowAutomatedSequence(string displayName, IEnumerable<InstanceId> cameraIds, int userDwellTime, int logicalMonitorNumber, IEnumerable<IAmgMonitorPosition> allowedPositions);
        /// <summary>
        /// This overload addresses the sequence by the monitor that shows it; the next one
        /// addresses it by the sequence's id.
        /// </summary>
        bool ControlSequence(AmgSequenceCommand cmd, int logicalMonitorNumber);
        bool ControlSequence(AmgSequenceCommand cmd, Guid sequenceId);
        InstanceId GetConnectedCamera(int logicalMonitorNumber);
        Guid GetRunningSequence(int logicalMonitorNumber);
        /// <summary>
        /// Takes a seed id and returns the ids of its running sequences; GetSequenceSeed goes from
        /// such a runtime id back to its seed.
        /// </summary>
        IEnumerable<Guid> GetRunningSequences(Guid sequenceSeed);
        Guid GetSequenceSeed(Guid runtimeId);
        List<AmgStatusContainer> GetAmgStatus();
        /// <summary>
        /// The default of skipInvisiblePanes is compiled into each caller, so changing it takes
        /// effect only where callers are rebuilt.
        /// </summary>
        IAmgMonitorPosition FindMonitorByLogicalNumber(int logicalMonitorNumber, bool skipInvisiblePanes = true);
        AmgUserAction CanExecuteAction(InstanceId itemId);
        AmgUserAction CanExecuteAction(IEnumerable<InstanceId> itemIds);
        bool SetDecoderVolume(int logicalMonitorNumber, uint volume);
        uint GetDecoderVolume(int logicalMonitorNumber);
        /// <summary>
        /// Takes the layout as a bare int, while SetDisplayLayout takes an AmgDisplayLayout whose
        /// LayoutID is that int.
        /// </summary>
        bool SetLayout(int logicalMonitorNumber, int layout);
        IList<AmgDisplayLayout> GetSupportedDisplayLayouts(int logicalMonitorNumber);
        AmgDisplayLayout GetSelectedDisplayLayout(int logicalMonitorNumber);
        bool SetDisplayLayout(int logicalMonitorNumber, AmgDisplayLayout displayLayout);
        bool SetLiveCameraOsdText(int logicalMonitorNumber, string text);
        string GetLiveCameraOsdText(int logicalMonitorNumber);
        void ProcessNextButtonOnAmg(Guid amgId);
        void ProcessPrevButtonOnAmg(Guid amgId);
        void RequestClientUpdate();
        void ResetToDefaultSettings(Guid monitorGroupId);
    }

    /// <summary>Receives the state of a monitor group each time it changes.</summary>
    public interface IAmgEventHandler
    {
        void OnAmgStateChanged(AmgStatusContainer status);
    }

    /// <summary>Lets handlers in the server's process subscribe to monitor group state changes.</summary>
    public interface IAmgStatePublisher
    {
        void RegisterEventHandler(IAmgEventHandler amgEventHandler);
        void UnRegisterEventHandler(IAmgEventHandler amgEventHandler);
    }

    /// <summary>Passes each state change on to the subscribers of <see cref="AmgStateChangedEvent"/>.</summary>
    public class AmgEventHandler : MarshalByRefObject, IAmgEventHandler
    {
        public event Action<AmgStatusContainer> AmgStateChangedEvent;

        public void OnAmgStateChanged(AmgStatusContainer status)
        {
            // The null-conditional call reads the delegate once, so with no subscribers nothing
            // happens, and a handler removed concurrently cannot cause a NullReferenceException.
            AmgStateChangedEvent?.Invoke(status);
        }

        /// <summary>
        /// A null lease never expires, so the remoting infrastructure does not disconnect this
        /// handler while a publisher still holds it.
        /// </summary>
        public override object InitializeLifetimeService() => null;
    }
}
