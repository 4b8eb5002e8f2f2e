using System;
using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Shared.Sequences.Support;

namespace Ixdalin.Vms.Shared.Sequences
{
    /// <summary>The play state of a running sequence.</summary>
    public enum SequenceState
    {
        Stop,
        Pause,
        PlayForward,
        PlayBackward,
        /// <summary>Passed to a (re)start: the sequence starts again in the state it is in.</summary>
        InitialStart
    }

    /// <summary>A camera sequence: ordered steps, each showing its actions' cameras for its dwell time.</summary>
    public interface ISequence : IDisposable
    {
        string Name { get; }
        bool IsEmpty { get; }
        /// <summary>The id of the sequence configuration object (the seed).</summary>
        Guid ID { get; }
        /// <summary>The id of this running instance.</summary>
        Guid RuntimeID { get; }
        int LogicalNumber { get; }
        SequenceState State { get; }
        ISortedList<ISequenceStep> SequenceSteps { get; }

        void PlayForward();
        void PlayBackward();
        void Pause();
        void StepForward();
        void StepBackward();
        /// <summary>Stops the sequence and removes it from the running sequences.</summary>
        void Unload();

        event EventHandler<SequenceStateChangedEventArgs> SequenceStateChanged;
        event EventHandler<SequenceStepChangedEventArgs> SequenceStarted;
        event EventHandler<SequenceStepChangedEventArgs> SequenceStepChanged;
    }

    public interface ISequenceStep
    {
        /// <summary>Seconds the step is shown.</summary>
        int DwellTime { get; }
        int StepNr { get; }
        bool IsEmpty { get; }
        ISortedList<ISequenceAction> SequenceActions { get; }
        /// <summary>The actions' displayables, in action order.</summary>
        IEnumerable<IDisplayable> CameoDisplayables { get; }
        /// <summary>What the step's actions showed when the step was last executed.</summary>
        IEnumerable<ISequenceDisplayItem> DisplayItems { get; }
    }

    public interface ISequenceAction
    {
        IDisplayable CameoDisplayable { get; }
        int ActionNumber { get; }
        bool CameraConfigured { get; }
        ISequenceDisplayItem Execute();
    }

    public interface ISequenceDisplayItem
    {
        Guid Camera { get; }
    }

    /// <summary>Where a sequence is shown (cameo, monitor position): given by the caller that loads it.</summary>
    public interface ISequenceOperand
    {
    }

    public class SequenceStateChangedEventArgs : EventArgs
    {
        public SequenceStateChangedEventArgs(SequenceState oldState, SequenceState newState)
        {
            OldState = oldState;
            NewState = newState;
        }

        public SequenceState OldState { get; private set; }
        public SequenceState NewState { get; private set; }
    }

    public class SequenceStepChangedEventArgs : EventArgs
    {
        public SequenceStepChangedEventArgs(ISequenceStep newStep, ISequenceStep oldStep)
        {
            NewStep = newStep;
            OldStep = oldStep;
        }

        public ISequenceStep NewStep { get; private set; }
        public ISequenceStep OldStep { get; private set; }
    }
}
