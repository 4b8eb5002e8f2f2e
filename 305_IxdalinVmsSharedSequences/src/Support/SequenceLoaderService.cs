/*
 * Turns stored sequence configuration, or a plain list of cameras, into running ISequence objects.
 * Every public Load path resolves its input to a SequenceDataObject through the broker and funnels
 * into the private Load. The private Load asks the factory for a sequence with a new timer, then
 * adds one SequenceStep per stored step with one action per stored action. LoadAutomatic builds
 * the steps from cameras instead. All sequences receive the shared sequence manager, so it can
 * find them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.Infrastructure.Timers;
using ObjectRepository;
using ObjectRepository.Packages.Sequence;

namespace Ixdalin.Vms.Shared.Sequences.Support
{
    /// <summary>
    /// Loads sequences from the configuration (SequenceDataObject: steps with dwell times, actions
    /// with camera, position and camera function) or from a list of cameras (one camera a step),
    /// through the factory of the display they run on. Each sequence gets its own dwell timer.
    /// </summary>
    public class SequenceLoaderService : ISequenceLoaderService
    {
        private readonly IObjectBroker broker;
        private readonly ISequenceFactory factory;
        private readonly ISequenceManager sequenceManager;

        public SequenceLoaderService(IObjectBroker broker, ISequenceFactory factory, ISequenceManager sequenceManager)
        {
            this.broker = broker;
            this.factory = factory;
            this.sequenceManager = sequenceManager;
        }

        public bool CanLoadFrom(InstanceId sequenceSeed)
        {
            return FindSequence(sequenceSeed) != null;
        }

        /// <summary>A sequence node links the sequence configuration itself.</summary>
        public bool CanLoadFrom(object linkedObject)
        {
            return linkedObject is SequenceDataObject;
        }

        public ISequence Load(object linkedObject, ISequenceOperand op)
        {
            // Anything that is not a SequenceDataObject becomes null, and the private Load then
            // returns null.
            return Load(linkedObject as SequenceDataObject, op);
        }

        public bool CanLoadAutomaticFrom(IEnumerable<InstanceId> cameraIds)
        {
            // True when at least one id resolves to a camera; a null list gives false.
            return cameraIds != null && cameraIds.Any(id => FindCamera(id) != null);
        }

        public ISequence Load(InstanceId sequenceSeed, ISequenceOperand op)
        {
            return Load(FindSequence(sequenceSeed), op);
        }

        public ISequence Load(int logicalNumber, ISequenceOperand op)
        {
            SequenceDataObject data = null;
            // Scans all SequenceDataObjects and takes the first with the number; with no match,
            // nothing is loaded and null is returned.
            foreach (SequenceDataObject sequence in broker[typeof(SequenceDataObject)])
            {
                if (sequence.LogicalNumber == logicalNumber)
                {
                    data = sequence;
                    break;
                }
            }
            return Load(data, op);
        }

        public ISequence LoadAutomatic(string displayName, IEnumerable<InstanceId> cameraIds, int dwellTime, ISequenceOperand op)
        {
            // Ids that are null or resolve to no camera are dropped silently, and the rest keep
            // their order.
            var cameras = cameraIds.Select(FindCamera).Where(c => c != null).ToList();
            if (cameras.Count == 0)
            {
                return null;
            }
            // Automatic sequences have no stored identity: persistent ID Guid.Empty and logical
            // number 0, so Find(Guid.Empty) on the manager returns all of them.
            var sequence = factory.CreateSequence(displayName, sequenceManager, new SystemTimersTimer(), Guid.Empty, 0, op);
            int stepNr = 0;
            foreach (var camera in cameras)
            {
                // Steps are numbered 0, 1, 2 in camera order and all share the same dwell time.
                // Each holds one action showing its camera with position 0, data 0 and no camera
                // function.
                var step = new SequenceStep(stepNr++, dwellTime);
                step.SequenceActions.Add(factory.CreateSequenceAction(camera, 0, 0, CameraFunction.None, true));
                sequence.SequenceSteps.Add(step);
            }
            return sequence;
        }

        private ISequence Load(SequenceDataObject data, ISequenceOperand op)
        {
            if (data == null)
            {
                return null;
            }
            var sequence = factory.CreateSequence(data.DisplayName, sequenceManager, new SystemTimersTimer(), data.Id, data.LogicalNumber, op);
            try
            {
                foreach (SequenceStepDataItem stepData in data.SequenceStepList)
                {
                    var step = new SequenceStep(stepData.Position, stepData.DwellTime);
                    foreach (SequenceStepActionsDataItem actionData in stepData.SequenceStepsActionList)
                    {
                        // The camera is used only if the action says one is configured and the
                        // video device really is an ICamera. Otherwise a null camera is passed and
                        // the last argument is false.
                        ICamera camera = actionData.CameraConfigured ? actionData.VideoDevice as ICamera : null;
                        step.SequenceActions.Add(factory.CreateSequenceAction(camera, actionData.Position, actionData.Data,
                            (CameraFunction)actionData.CameraFunction, camera != null));
                    }
                    sequence.SequenceSteps.Add(step);
                }
            }
            catch (Exception)
            {
                // The sequence from the factory may already have joined the manager. Unload takes
                // it out and Dispose releases its timer, then the exception is rethrown unchanged.
                sequence.Unload();
                sequence.Dispose();
                throw;
            }
            return sequence;
        }

        private SequenceDataObject FindSequence(InstanceId id)
        {
            // A null id gives null, and so does an object of another type, so the caller sees no
            // sequence.
            return id == null ? null : broker.GetObjectById(id.ObjectId) as SequenceDataObject;
        }

        private ICamera FindCamera(InstanceId id)
        {
            return id == null ? null : broker.GetObjectById(id.ObjectId) as ICamera;
        }
    }
}
