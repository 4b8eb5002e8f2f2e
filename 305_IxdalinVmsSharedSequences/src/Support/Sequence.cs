/*
 * Drives a sorted list of steps through play, pause, step and stop, all under one lock. Play and
 * Step change currentIndex, run the new step's actions through Execute, raise the step events and
 * call RestartTimer. RestartTimer arms the timer only while playing, and OnTimerTick then steps in
 * the current direction, which closes the loop. The first play goes through InitialStart, which
 * skips an empty first step and raises SequenceStarted. Unload and Dispose stop the timer and take
 * the sequence out of the manager it joined in the constructor.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.Shared.Infrastructure.Timers;
using log4net;

namespace Ixdalin.Vms.Shared.Sequences.Support
{
    /// <summary>
    /// A running sequence: shows its current step and, while playing, moves on to the next
    /// (or previous) non-empty step each time the step's dwell time has passed, wrapping at the
    /// ends. Created by an <see cref="ISequenceFactory"/>; it adds itself to the sequence manager
    /// and removes itself when unloaded or disposed.
    /// </summary>
    public abstract class Sequence : ISequence
    {
        protected static readonly ILog Logger = LogManager.GetLogger(typeof(Sequence));

        /// <summary>
        /// Guards currentIndex, state, started and the timer. The public methods call each other
        /// while holding it, which works because Monitor locks are reentrant on the same thread.
        /// </summary>
        private readonly object syncRoot = new object();
        private readonly ISequenceManager sequenceManager;
        private readonly ITimer timer;
        /// <summary>
        /// SequenceStepComparer keeps the list ordered, so currentIndex counts positions in that
        /// order rather than in insertion order.
        /// </summary>
        private readonly ISortedList<ISequenceStep> sequenceSteps = new SortedList<ISequenceStep>(new SequenceStepComparer());
        private readonly string name;
        private readonly Guid id;
        /// <summary>
        /// A new value per instance, so two sequences loaded from the same configuration share ID
        /// but never RuntimeID.
        /// </summary>
        private readonly Guid runtimeId = Guid.NewGuid();
        private readonly int logicalNumber;
        private readonly ISequenceOperand operand;
        private SequenceState state = SequenceState.Stop;
        /// <summary>
        /// Stays 0 until the first step. CurrentStep clamps it and NextIndex wraps it.
        /// </summary>
        private int currentIndex;
        /// <summary>
        /// False until InitialStart runs; it decides whether Play starts through InitialStart or
        /// only changes state.
        /// </summary>
        private bool started;
        private bool disposed;

        protected Sequence(string name, ISequenceManager sequenceManager, ITimer timer, Guid persistentId, int logicalNumber, ISequenceOperand operand)
        {
            this.name = name;
            this.sequenceManager = sequenceManager;
            this.timer = timer;
            this.id = persistentId;
            this.logicalNumber = logicalNumber;
            this.operand = operand;
            // The tick handler stays attached for the object's lifetime and is detached only in
            // Dispose.
            timer.Tick += OnTimerTick;
            if (sequenceManager != null)
            {
                // The sequence registers itself here, before any step is added, so it is
                // discoverable while still empty.
                sequenceManager.Add(this);
            }
        }

        public string Name { get { return name; } }
        public Guid ID { get { return id; } }
        public Guid RuntimeID { get { return runtimeId; } }
        public int LogicalNumber { get { return logicalNumber; } }
        public SequenceState State { get { return state; } }
        public ISortedList<ISequenceStep> SequenceSteps { get { return sequenceSteps; } }
        protected ISequenceOperand Operand { get { return operand; } }

        /// <summary>The step shown (before the start: the first step); null without steps.</summary>
        public ISequenceStep CurrentStep
        {
            get
            {
                lock (syncRoot)
                {
                    // Math.Min keeps the index in range if steps were removed: with 3 steps and
                    // currentIndex 5 this returns the step at index 2.
                    return sequenceSteps.Count == 0 ? null : sequenceSteps[Math.Min(currentIndex, sequenceSteps.Count - 1)];
                }
            }
        }

        public bool IsEmpty
        {
            get
            {
                // Reads the list without the lock, and returns true also when there are no steps
                // at all.
                foreach (var step in sequenceSteps)
                {
                    if (!step.IsEmpty)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public event EventHandler<SequenceStateChangedEventArgs> SequenceStateChanged;
        public event EventHandler<SequenceStepChangedEventArgs> SequenceStarted;
        public event EventHandler<SequenceStepChangedEventArgs> SequenceStepChanged;

        public virtual void PlayForward()
        {
            Play(SequenceState.PlayForward);
        }

        public virtual void PlayBackward()
        {
            Play(SequenceState.PlayBackward);
        }

        public virtual void Pause()
        {
            lock (syncRoot)
            {
                // Stopping first keeps a pending tick from advancing. A tick already waiting for
                // the lock then finds state Pause and does nothing.
                timer.Stop();
                SetState(SequenceState.Pause);
            }
        }

        /// <summary>Shows the next non-empty step; a playing sequence keeps playing from there.</summary>
        public virtual void StepForward()
        {
            Step(1);
        }

        public virtual void StepBackward()
        {
            Step(-1);
        }

        public virtual void Unload()
        {
            lock (syncRoot)
            {
                timer.Stop();
                // Resetting started makes the next PlayForward or PlayBackward go through
                // InitialStart again, which shows the current step anew. currentIndex is not
                // reset.
                started = false;
                SetState(SequenceState.Stop);
            }
            if (sequenceManager != null)
            {
                // Called outside the lock, so the manager's lock is never taken while syncRoot is
                // held here.
                sequenceManager.Remove(this);
            }
        }

        protected void StepForwardAndPause()
        {
            lock (syncRoot)
            {
                // Pause first sets state Pause, so the RestartTimer inside Step leaves the timer
                // stopped and the sequence rests on the new step.
                Pause();
                Step(1);
            }
        }

        protected void StepBackwardAndPause()
        {
            lock (syncRoot)
            {
                Pause();
                Step(-1);
            }
        }

        /// <summary>The dwell time of the current step has passed while playing forward.</summary>
        protected virtual void TimerStepForward()
        {
            // The base steps once; derived sequences can override this to change what a timer tick
            // does.
            Step(1);
        }

        protected virtual void TimerStepBackward()
        {
            Step(-1);
        }

        /// <summary>
        /// Shows the current step (the first non-empty one at the first start) and enters
        /// <paramref name="startingState"/>; <see cref="SequenceState.InitialStart"/> keeps the state
        /// the sequence is in.
        /// </summary>
        protected virtual void InitialStart(SequenceState startingState)
        {
            lock (syncRoot)
            {
                // Only on the first start, and only if the step at currentIndex is empty, does the
                // index move to the next non-empty step. If all steps are empty, NextIndex gives
                // the neighbour, so with 3 steps the start shows index 1.
                if (!started && sequenceSteps.Count > 0 && sequenceSteps[currentIndex].IsEmpty)
                {
                    currentIndex = NextIndex(1);
                }
                started = true;
                if (startingState != SequenceState.InitialStart)
                {
                    SetState(startingState);
                }
                ISequenceStep step = CurrentStep;
                if (step != null)
                {
                    Execute(step);
                }
                // SequenceStarted is raised even without steps, with a null step, and before the
                // timer is armed.
                OnSequenceStarted(step);
                // Arms the dwell timer only if the state set above is a play state.
                RestartTimer();
            }
        }

        protected virtual void OnSequenceStarted(ISequenceStep newStep)
        {
            var handler = SequenceStarted;
            if (handler != null)
            {
                handler(this, new SequenceStepChangedEventArgs(newStep, null));
            }
        }

        protected virtual void OnSequenceStepChanged(ISequenceStep newStep, ISequenceStep oldStep)
        {
            var handler = SequenceStepChanged;
            if (handler != null)
            {
                handler(this, new SequenceStepChangedEventArgs(newStep, oldStep));
            }
        }

        private void Play(SequenceState playState)
        {
            lock (syncRoot)
            {
                // The first play takes the start path, which also shows the first step. Later
                // plays only change direction or resume, and they restart the dwell time from
                // full.
                if (!started)
                {
                    InitialStart(playState);
                    return;
                }
                SetState(playState);
                RestartTimer();
            }
        }

        private void Step(int direction)
        {
            lock (syncRoot)
            {
                // Without steps or after Dispose nothing happens: no event fires and the timer is
                // not touched.
                if (sequenceSteps.Count == 0 || disposed)
                {
                    return;
                }
                ISequenceStep oldStep = CurrentStep;
                currentIndex = NextIndex(direction);
                ISequenceStep newStep = CurrentStep;
                // The new step runs even when NextIndex returns the same index, as with a single
                // step. Its actions then run again, and SequenceStepChanged fires with equal old
                // and new steps.
                Execute(newStep);
                OnSequenceStepChanged(newStep, oldStep);
                RestartTimer();
            }
        }

        /// <summary>The index of the next non-empty step in the direction, wrapping; the neighbour if all are empty.</summary>
        private int NextIndex(int direction)
        {
            int count = sequenceSteps.Count;
            int index = currentIndex;
            // The loop makes at most count probes, so it ends even when every step is empty. The
            // last probe lands on the current index itself, so a single non-empty step is found
            // again.
            for (int i = 0; i < count; i++)
            {
                // Adding count before the second modulo turns C#'s negative remainder into a valid
                // index: with 4 steps, index 0 and direction -1 give (-1 % 4 + 4) % 4 = 3.
                index = ((index + direction) % count + count) % count;
                if (!sequenceSteps[index].IsEmpty)
                {
                    return index;
                }
            }
            // When every step is empty, the index still moves one position, so stepping keeps
            // cycling through the list.
            return ((currentIndex + direction) % count + count) % count;
        }

        private static void Execute(ISequenceStep step)
        {
            // Runs each action's Execute in order and collects one display item per action.
            var items = new List<ISequenceDisplayItem>();
            foreach (var action in step.SequenceActions)
            {
                items.Add(action.Execute());
            }
            // Only the SequenceStep class receives the item list; other ISequenceStep
            // implementations get their actions run but keep no items.
            var supportStep = step as SequenceStep;
            if (supportStep != null)
            {
                supportStep.DisplayItemList = items;
            }
        }

        /// <summary>While playing, the timer runs once for the current step's dwell time (in seconds).</summary>
        private void RestartTimer()
        {
            timer.Stop();
            ISequenceStep step = CurrentStep;
            // The timer stays stopped after Dispose, without steps, and in Pause or Stop.
            if (disposed || step == null || (state != SequenceState.PlayForward && state != SequenceState.PlayBackward))
            {
                return;
            }
            // Dwell time is whole seconds with a floor of one: 0 or a negative value gives 1000
            // ms, and 5 gives 5000 ms.
            timer.Interval = Math.Max(1, step.DwellTime) * 1000;
            timer.Start();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            try
            {
                lock (syncRoot)
                {
                    // Stopping first makes each tick advance exactly one step; Step then re-arms
                    // the timer with the next step's dwell time.
                    timer.Stop();
                    if (state == SequenceState.PlayForward)
                    {
                        TimerStepForward();
                    }
                    else if (state == SequenceState.PlayBackward)
                    {
                        TimerStepBackward();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from step actions or event handlers are logged with name and runtime ID
                // instead of leaving the tick handler.
                Logger.Error(string.Format("Sequence {0} ({1}) could not step", name, runtimeId), ex);
            }
        }

        private void SetState(SequenceState newState)
        {
            SequenceState oldState = state;
            // Events fire only on a real change, so repeated Pause calls raise
            // SequenceStateChanged once.
            if (oldState == newState)
            {
                return;
            }
            state = newState;
            var handler = SequenceStateChanged;
            if (handler != null)
            {
                handler(this, new SequenceStateChangedEventArgs(oldState, newState));
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second call, or a call with disposing false, does nothing.
            if (!disposing || disposed)
            {
                return;
            }
            lock (syncRoot)
            {
                // Setting disposed under the lock makes any later Step or RestartTimer return
                // early. The handler is then detached and the timer released.
                disposed = true;
                timer.Tick -= OnTimerTick;
                timer.Stop();
                timer.Dispose();
            }
            if (sequenceManager != null)
            {
                // Removal happens outside the lock, as in Unload; Dispose does not change State.
                sequenceManager.Remove(this);
            }
        }
    }
}
