using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Shared.Infrastructure.Timers;
using Ixdalin.Vms.Shared.Sequences;
using Ixdalin.Vms.Shared.Sequences.Support;

namespace Ixdalin.Vms.Client.OpClient.CameoSequences
{
    /// <summary>
    /// A sequence shown in cameos: each step puts its actions' cameras, in action order, into the operand's cameos
    /// (the start cameo and the ones after it), marks their sequence tool started and names the sequence in their
    /// info text. It remembers the contents it made, so the contents can be traced back to it.
    /// </summary>
    internal class CameoSequence : Sequence
    {
        private readonly ICameoDisplayableProxyFactory displayableFactory;
        private readonly Dictionary<ICameo, ICameoContent> shown = new Dictionary<ICameo, ICameoContent>();
        private ICameo switching;

        internal CameoSequence(string name, ISequenceManager sequenceManager, ITimer timer, Guid persistentId, int logicalNumber,
            CameoSequenceOperand op, ICameoDisplayableProxyFactory displayableFactory)
            : base(name, sequenceManager, timer, persistentId, logicalNumber, op)
        {
            this.displayableFactory = displayableFactory;
        }

        internal new CameoSequenceOperand Operand
        {
            get { return (CameoSequenceOperand)base.Operand; }
        }

        /// <summary>The cameos the sequence uses: one per action of its largest step.</summary>
        internal IList<ICameo> Cameos
        {
            get { return Operand.Cameos.Take(MaxActions(this)).ToList(); }
        }

        internal static int MaxActions(ISequence sequence)
        {
            return sequence.SequenceSteps.Count == 0 ? 0 : sequence.SequenceSteps.Max(s => s.SequenceActions.Count);
        }

        /// <summary>The content was made by this sequence (also while the cameo is being switched to it).</summary>
        internal bool Shows(ICameoContent content)
        {
            if (content == null)
            {
                return false;
            }
            ICameo current = switching;
            lock (shown)
            {
                return shown.Values.Any(c => ReferenceEquals(c, content)) || (current != null && ReferenceEquals(current.Content, content));
            }
        }

        protected override void OnSequenceStarted(ISequenceStep newStep)
        {
            ShowStep(newStep);
            base.OnSequenceStarted(newStep);
        }

        protected override void OnSequenceStepChanged(ISequenceStep newStep, ISequenceStep oldStep)
        {
            ShowStep(newStep);
            base.OnSequenceStepChanged(newStep, oldStep);
        }

        /// <summary>An action without a camera leaves its cameo as it is; actions beyond the cameos are not shown.</summary>
        private void ShowStep(ISequenceStep step)
        {
            if (step == null)
            {
                return;
            }
            try
            {
                IList<ICameo> cameos = Operand.Cameos;
                int index = 0;
                foreach (ISequenceAction action in step.SequenceActions)
                {
                    if (index >= cameos.Count)
                    {
                        break;
                    }
                    ICameo cameo = cameos[index++];
                    if (action.CameoDisplayable != null)
                    {
                        Show(cameo, action.CameoDisplayable);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("Showing step {0} of {1} ({2}) failed", step.StepNr, Name, RuntimeID), ex);
            }
        }

        /// <summary>The cameos belong to the GUI thread: the dwell timer's steps are passed on to it.</summary>
        private void Show(ICameo cameo, IDisplayable displayable)
        {
            var control = cameo as Control;
            if (control != null && control.InvokeRequired)
            {
                control.BeginInvoke(new Action(() => Show(cameo, displayable)));
                return;
            }
            switching = cameo;
            try
            {
                cameo.Displayable = displayableFactory.CreateCameoDisplayable(displayable);
                lock (shown)
                {
                    shown[cameo] = cameo.Content;
                }
            }
            finally
            {
                switching = null;
            }
            cameo.SequenceTool.State = CameoToolState.Started;
            cameo.InfoText = Name;
        }
    }

    /// <summary>Where a cameo sequence is shown: from the start cameo on, through the following cameos of its space.</summary>
    public class CameoSequenceOperand : ISequenceOperand
    {
        private readonly ICameo startCameo;

        internal CameoSequenceOperand(ICameo startCameo)
        {
            this.startCameo = startCameo;
        }

        public ICameo StartCameo
        {
            get { return startCameo; }
        }

        /// <summary>
        /// The start cameo and the cameos after it by index in its space; the start cameo alone in a space without
        /// indexes. Read anew each time, so a changed layout counts.
        /// </summary>
        public IList<ICameo> Cameos
        {
            get
            {
                var cameos = new List<ICameo>();
                if (startCameo == null)
                {
                    return cameos;
                }
                cameos.Add(startCameo);
                IFlexibleCameoSpace space = CameoService.GetFlexibleCameoSpace(startCameo);
                if (space == null)
                {
                    return cameos;
                }
                bool afterStart = false;
                for (int index = space.MinIndex; index <= space.MaxIndex; index++)
                {
                    ICameo cameo = space.GetCameo(index);
                    if (afterStart && cameo != null)
                    {
                        cameos.Add(cameo);
                    }
                    afterStart |= ReferenceEquals(cameo, startCameo);
                }
                return cameos;
            }
        }
    }

    /// <summary>One camera of a step, shown in the cameo of its place in the step.</summary>
    internal class CameoSequenceAction : ISequenceAction
    {
        private readonly ICamera camera;
        private readonly int position;
        private readonly bool cameraConfigured;

        internal CameoSequenceAction(ICamera camera, int position, bool cameraConfigured)
        {
            this.camera = camera;
            this.position = position;
            this.cameraConfigured = cameraConfigured;
        }

        public IDisplayable CameoDisplayable
        {
            get { return camera; }
        }

        public int ActionNumber
        {
            get { return position; }
        }

        public bool CameraConfigured
        {
            get { return cameraConfigured && camera != null; }
        }

        public ISequenceDisplayItem Execute()
        {
            return new CameoSequenceDisplayItem(camera != null ? camera.ID : Guid.Empty);
        }

        private class CameoSequenceDisplayItem : ISequenceDisplayItem
        {
            internal CameoSequenceDisplayItem(Guid camera)
            {
                Camera = camera;
            }

            public Guid Camera { get; private set; }
        }
    }

    /// <summary>"CameoSequenceFactory" of the wiring: the sequences the loader makes for cameos.</summary>
    public class CameoSequenceFactory : ISequenceFactory
    {
        private readonly ICameoDisplayableProxyFactory displayableFactory;

        public CameoSequenceFactory(ICameoDisplayableProxyFactory displayableFactory)
        {
            this.displayableFactory = displayableFactory;
        }

        /// <summary>The operand must come from the cameo sequence operand factory.</summary>
        public ISequence CreateSequence(string name, ISequenceManager sequenceManager, ITimer timer, Guid persistentId, int logicalNumber, ISequenceOperand op)
        {
            return new CameoSequence(name, sequenceManager, timer, persistentId, logicalNumber, (CameoSequenceOperand)op, displayableFactory);
        }

        /// <summary>Camera functions (PTZ, aux) are not run in cameos: the action shows the camera.</summary>
        public ISequenceAction CreateSequenceAction(ICamera cam, int position, int actionData, CameraFunction actionCameraFunction, bool actionCameraConfigured)
        {
            return new CameoSequenceAction(cam, position, actionCameraConfigured);
        }
    }

    /// <summary>"CameoSequenceOperandFactory" of the wiring.</summary>
    public class CameoSequenceOperandFactory : ICameoSequenceOperandFactory
    {
        public ISequenceOperand Create(ICameo cameo)
        {
            return new CameoSequenceOperand(cameo);
        }
    }
}
