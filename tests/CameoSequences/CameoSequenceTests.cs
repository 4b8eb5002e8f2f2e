/*
 * Runs configured camera sequences in a 2 by 2 pane space through the sequence services of the
 * operator client's wiring. The constructor opens a per-test repository, routes
 * ObjectRepositoryAccess to its broker, calls ComponentWiring.Push and registers the space;
 * Dispose undoes this in reverse order. A test builds a sequence with the Sequence helper and
 * loads it for an operand made from a start pane. It then starts the sequence with
 * CameoSequenceService and checks the panes' content and what CameoSequenceDiscoveryService finds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.CameoSystem;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.CameoSequences;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Shared.Sequences;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Sequence;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.CameoSequences
{
    /// <summary>A live space whose panes are numbered (the monitor's image window).</summary>
    internal class IndexedSpace : Space, IFlexibleCameoSpace
    {
        public IndexedSpace(int columns, int rows) : base(columns, rows, CameoServiceTests.VideoContent) { }
        public int MinIndex => 0;
        /// <summary>
        /// Panes are numbered from 0 to Controls.Count - 1, so the 2 by 2 space has indexes 0 to 3.
        /// </summary>
        public int MaxIndex => Controls.Count - 1;
        public int GranularityLevel { get; set; }
        public ICameo GetCameo(int index) => this[index];
    }

    /// <summary>
    /// Camera sequences in the operator client's panes (390), as its ComponentWiring (243's CameoSequences.xml) loads
    /// them from the configuration and starts them in a pane.
    /// </summary>
    public partial class CameoSequenceTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cameoseq-" + Guid.NewGuid().ToString("N"));
        private readonly IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
        private readonly StorageManager storage = new StorageManager(new FileStorage());
        private readonly ObjectBroker broker;
        private readonly IndexedSpace space = new IndexedSpace(2, 2);
        /// <summary>
        /// Shorthand used by the partial class's other file.
        /// </summary>
        private IndexedSpace Space => space;

        public CameoSequenceTests()
        {
            Directory.CreateDirectory(dir);
            RegisterCorePackages.Register();
            storage.Open(Path.Combine(dir, "elements.gartevo"));
            broker = new ObjectBroker(storage);
            broker.Transaction.Begin();
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
            ComponentWiring.Push();
            CameoService.RegisterCameoSpace(space, 1);
        }

        public void Dispose()
        {
            CameoService.UnregisterCameoSpace(space);
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
            broker.Dispose();
            storage.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>A configured sequence: one step a dwell time (seconds), each with the cameras named.</summary>
        private SequenceDataObject Sequence(string name, int dwellTime, params string[][] steps)
        {
            var sequence = new SequenceDataObject(name, 7, steps.Length);
            broker.Add(sequence);
            // Each step gets the one dwell time and its position. Each named camera becomes a new
            // camera data object in the broker, added as an action at its place in the step. For
            // example, Sequence("Wide", 60, ["A","B","C"], ["D"]) gives step 0 with A, B and C at
            // positions 0 to 2, and step 1 with D at position 0.
            for (int position = 0; position < steps.Length; position++)
            {
                var step = new SequenceStepDataItem { DwellTime = dwellTime, Position = position };
                sequence.SequenceStepList.Add(step);
                for (int action = 0; action < steps[position].Length; action++)
                {
                    var camera = new StreamingGatewayCameraDataObject { DisplayName = steps[position][action] };
                    broker.Add(camera);
                    step.SequenceStepsActionList.Add(new SequenceStepActionsDataItem { Position = action, VideoDevice = camera });
                }
            }
            return sequence;
        }

        /// <summary>
        /// The sequence is loaded by its id, with Guid.Empty as the second half of the InstanceId.
        /// </summary>
        private static ISequence Load(SequenceDataObject data, ISequenceOperand operand) =>
            ServiceProvider.GetObject<ISequenceLoaderService>("SequenceLoaderService").Load(new InstanceId(data.Id, Guid.Empty), operand);

        private static string Shown(ICameo pane) => pane.Content?.CameoDisplayable.DisplayName;

        [Fact]
        public void ASequenceStartedInAPaneStepsToItsNextCameraAfterTheDwellTime()
        {
            var operand = ServiceProvider.GetObject<ICameoSequenceOperandFactory>("CameoSequenceOperandFactory").Create(space[1]);
            ISequence sequence = Load(Sequence("Tour", 1, new[] { "Gate" }, new[] { "Yard" }), operand);
            var discovery = ServiceProvider.GetObject<ICameoSequenceDiscoveryService>("CameoSequenceDiscoveryService");
            // With no window handle the dwell timer's step runs on the timer's thread; it has ended once it is announced.
            var stepped = new ManualResetEventSlim();
            sequence.SequenceStepChanged += (sender, e) => stepped.Set();
            try
            {
                ServiceProvider.GetObject<ICameoSequenceService>("CameoSequenceService").StartSequencing(sequence, operand, true);
                // This content is kept to check that, once replaced, it no longer maps to the
                // sequence.
                var gate = space[1].Content;

                Assert.Equal("Gate", Shown(space[1]));
                Assert.Equal("Tour", space[1].InfoText);
                Assert.Equal(CameoToolState.Started, space[1].SequenceTool.State);
                var watch = Stopwatch.StartNew();
                Assert.True(stepped.Wait(4000));
                Assert.Equal("Yard", Shown(space[1]));
                // The range around the 1-second dwell time leaves room for timer and scheduling
                // delay.
                Assert.InRange(watch.ElapsedMilliseconds, 700, 2500);
                Assert.Null(space[0].Content);
                Assert.Same(sequence, discovery.Find(space[1]));
                // The sequence is found both by its pane and by the pane's current content.
                Assert.Same(sequence, discovery.Find(space[1].Content));
                Assert.Null(discovery.Find(gate));
                Assert.Null(discovery.Find(space[0]));
            }
            finally
            {
                // The sequence is unloaded and disposed in finally; after that, discovery must
                // find none.
                sequence.Unload();
                sequence.Dispose();
            }
            Assert.Empty(discovery.FindAll());
        }

        /// <summary>
        /// A step needs a pane per camera from the start pane on: what has none is cut; a sequence started on panes
        /// another runs in replaces it.
        /// </summary>
        [Fact]
        public void ASequenceIsCutToThePanesLeftAndReplacesTheOneItOverlaps()
        {
            var service = ServiceProvider.GetObject<ICameoSequenceService>("CameoSequenceService");
            var operands = ServiceProvider.GetObject<ICameoSequenceOperandFactory>("CameoSequenceOperandFactory");
            var discovery = ServiceProvider.GetObject<ICameoSequenceDiscoveryService>("CameoSequenceDiscoveryService");
            var fromThird = operands.Create(space[2]);
            // Wide starts at pane 2 of 0 to 3, so only panes 2 and 3 are left for its three-camera
            // first step.
            ISequence wide = Load(Sequence("Wide", 60, new[] { "A", "B", "C" }, new[] { "D" }), fromThird);
            var fromSecond = operands.Create(space[1]);
            ISequence pair = null;
            try
            {
                Assert.True(service.SequenceExceedsSpace(wide, fromThird));
                service.StartSequencing(wide, fromThird, true);
                // Step 0 is cut from 3 cameras to 2, and step 1 keeps its single camera.
                Assert.Equal(new[] { 2, 1 }, wide.SequenceSteps.Select(s => s.SequenceActions.Count).ToArray());
                // Panes 0 and 1 stay empty, A goes to pane 2 and B to pane 3; C has no pane.
                Assert.Equal(new[] { null, null, "A", "B" }, space.Cameos.Select(Shown).ToArray());
                Assert.True(service.SequenceContainsCameo(wide, space[3]));
                // Pair's one step needs panes 1 and 2 when it starts at pane 1.
                pair = Load(Sequence("Pair", 60, new[] { "E", "F" }), fromSecond);
                // Started from pane 0, pair would cover panes 0 and 1, outside wide's panes 2 and
                // 3.
                Assert.False(service.SequenceOverlaps(pair, operands.Create(space[0])));

                Assert.True(service.SequenceOverlaps(pair, fromSecond));
                service.StartSequencing(pair, fromSecond, false);
                // Pair fills panes 1 and 2 and stops wide, yet B stays shown in pane 3.
                Assert.Equal(new[] { null, "E", "F", "B" }, space.Cameos.Select(Shown).ToArray());
                Assert.Equal(SequenceState.Stop, wide.State);
                Assert.Same(pair, discovery.Find(space[2]));
                // Pane 3 still shows B but no longer belongs to any sequence.
                Assert.Null(discovery.Find(space[3]));
            }
            finally
            {
                // Every sequence still known is unloaded and disposed, whichever asserts ran.
                foreach (var s in discovery.FindAll())
                {
                    s.Unload();
                    s.Dispose();
                }
            }
        }
    }
}
