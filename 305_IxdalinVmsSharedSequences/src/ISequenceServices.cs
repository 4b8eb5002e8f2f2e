using System;
using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.Infrastructure.Timers;
using Ixdalin.Vms.Shared.Sequences.Support;

namespace Ixdalin.Vms.Shared.Sequences
{
    /// <summary>Checks of a sequence against the place (operand) it is to run on.</summary>
    public interface ISequenceService
    {
        bool SequenceExceedsSpace(ISequence sequence, ISequenceOperand op);
        ISequence CutSequenceIfExceeds(ISequence sequence, ISequenceOperand op);
        bool SequenceOverlaps(ISequence sequence, ISequenceOperand op);
        IEnumerable<ISequence> FindOverlappingSequences(ISequence sequence, ISequenceOperand op);
    }

    /// <summary>Creates running sequences from their configuration or from a list of cameras.</summary>
    public interface ISequenceLoaderService
    {
        bool CanLoadFrom(InstanceId sequenceSeed);
        /// <summary>Whether a tree node's linked object is a sequence.</summary>
        bool CanLoadFrom(object linkedObject);
        bool CanLoadAutomaticFrom(IEnumerable<InstanceId> cameraIds);
        ISequence Load(InstanceId sequenceSeed, ISequenceOperand op);
        ISequence Load(int logicalNumber, ISequenceOperand op);
        ISequence Load(object linkedObject, ISequenceOperand op);
        ISequence LoadAutomatic(string displayName, IEnumerable<InstanceId> cameraIds, int dwellTime, ISequenceOperand op);
    }

    /// <summary>Finds the running sequences.</summary>
    public interface ISequenceDiscoveryService
    {
        IEnumerable<ISequence> FindAll();
        /// <summary>The running instances of one configured sequence.</summary>
        IEnumerable<ISequence> Find(Guid sequenceSeed);
        ISequence FindByRuntimeId(Guid runtimeId);
    }

    /// <summary>Keeps the running sequences: a sequence adds itself when created and removes itself when unloaded.</summary>
    public interface ISequenceManager
    {
        void Add(ISequence sequence);
        void Remove(ISequence sequence);
    }

    /// <summary>Creates the sequences and actions of one kind of display (cameos, analog monitor groups).</summary>
    public interface ISequenceFactory
    {
        ISequence CreateSequence(string name, ISequenceManager sequenceManager, ITimer timer, Guid persistentId, int logicalNumber, ISequenceOperand op);
        ISequenceAction CreateSequenceAction(ICamera cam, int position, int actionData, CameraFunction actionCameraFunction, bool actionCameraConfigured);
    }
}
