/*
 * Drives AmgSequence over a five-position monitor wall, with local implementations of the AMG
 * server service and the timer. The tests can see which camera was shown on which position and can
 * end each dwell time by hand. A sequence is built from pairs of dwell seconds and camera arrays;
 * each camera becomes an action through the assembly's non-public sequence factory. The first test
 * resolves the manager, discovery service and operand factory from the wiring file; the others
 * build a bare SequenceManager and call the non-public operand factory through reflection. Camera
 * names are kept by id, so shown cameras read as "P1=A".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Core.AmgInterface;
using Ixdalin.Vms.Service.Server.Modules.Amg.AmgSequences;
using Ixdalin.Vms.Service.Server.Modules.Amg.AmgServerServices;
using Ixdalin.Vms.Shared.Infrastructure.Timers;
using Ixdalin.Vms.Shared.Sequences;
using Ixdalin.Vms.Shared.Sequences.Support;
using Xunit;
using ICamera = Ixdalin.Cctv.DeviceApi.ICamera;

namespace Ixdalin.Tests.Amg
{
    /// <summary>
    /// AMG sequences (190) as P1's wiring builds them: a sequence places each step's cameras on the
    /// allowed monitor positions, holds them while it runs, steps on after each step's dwell time
    /// and releases the positions it still holds when unloaded.
    /// </summary>
    public class AmgSequenceTests
    {
        private sealed class Position : IAmgMonitorPosition
        {
            /// <summary>
            /// Every position sits on row 0, pane 0, and is told apart by column. It keeps the
            /// shared wall list so it can work out which positions follow it.
            /// </summary>
            public Position(Guid amg, int col, List<IAmgMonitorPosition> wall) { AmgId = amg; Col = col; Wall = wall; }
            private List<IAmgMonitorPosition> Wall { get; }
            public Guid AmgId { get; }
            public int Row => 0;
            public int Col { get; }
            public int PanePosition => 0;
            /// <summary>
            /// Gives the positions after this one on the wall: for P0 that is P1..P4, and for P2
            /// only P3 and P4. The cutting test relies on the P2 case.
            /// </summary>
            public IEnumerable<IAmgMonitorPosition> PositionList => Wall.Skip(Wall.IndexOf(this) + 1);
            public override string ToString() => "P" + Col;
        }

        private sealed class Server : IAmgServerService
        {
            /// <summary>
            /// Maps a position to the runtime id of the sequence holding it. A position never set
            /// reads as Guid.Empty, the same value a release writes.
            /// </summary>
            public readonly Dictionary<IAmgMonitorPosition, Guid> Held = new Dictionary<IAmgMonitorPosition, Guid>();
            public readonly List<string> Shown = new List<string>();
            public readonly List<Guid> Updated = new List<Guid>();
            /// <summary>
            /// Records each show as position name "=" camera name, for example "P1=A", and always
            /// reports success.
            /// </summary>
            public AmgShowLiveResult ShowLiveCam(Guid cameraId, IAmgMonitorPosition pos) { Shown.Add(pos + "=" + Cameras[cameraId]); return AmgShowLiveResult.Ok; }
            public bool CameraCanBeHwDecoded(ICamera camera) => true;
            public bool IsPositionValid(IAmgMonitorPosition pos) => true;
            public void SetSequenceId(IAmgMonitorPosition onPos, Guid sequenceId) => Held[onPos] = sequenceId;
            public Guid GetSequenceAssigned(IAmgMonitorPosition onPos) => Held.TryGetValue(onPos, out var id) ? id : Guid.Empty;
            /// <summary>
            /// Lists the AMG ids for which a matrix update was requested, so a test can count
            /// updates.
            /// </summary>
            public void UpdateAmgServerMatrix(Guid amgId) => Updated.Add(amgId);
        }

        /// <summary>
        /// Never fires on its own. Elapse raises Tick synchronously on the test thread, and
        /// Interval and Running show what the sequence set.
        /// </summary>
        private sealed class ManualTimer : ITimer
        {
            public event EventHandler Tick;
            public int Interval { get; set; }
            public bool Running { get; private set; }
            public void Start() => Running = true;
            public void Stop() => Running = false;
            public void Dispose() { }
            public void Elapse() => Tick?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>A camera (ICamera and IDisplayable) answering only its ids and address.</summary>
        private sealed class Camera : RealProxy, System.Runtime.Remoting.IRemotingTypeInfo
        {
            private readonly Guid id = Guid.NewGuid();
            /// <summary>
            /// The transparent proxy is typed as the device API camera; CanCastTo also lets it be
            /// cast to IDisplayable.
            /// </summary>
            public Camera() : base(typeof(ICamera)) { }
            public string TypeName { get; set; }
            public bool CanCastTo(Type fromType, object o) => fromType == typeof(ICamera) || fromType == typeof(IDisplayable);
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // Only ID, InstanceId and NetworkAddress get values; every other member of either
                // interface returns null.
                object result = call.MethodName == "get_ID" ? id
                    : call.MethodName == "get_InstanceId" ? new InstanceId(id, Guid.Empty)
                    : call.MethodName == "get_NetworkAddress" ? "127.0.0.1" : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// Static and shared by all test instances; each camera gets a fresh Guid, so entries never
        /// overwrite each other.
        /// </summary>
        private static readonly Dictionary<Guid, string> Cameras = new Dictionary<Guid, string>();

        private static ICamera Cam(string name)
        {
            var camera = (ICamera)new Camera().GetTransparentProxy();
            Cameras[camera.ID] = name;
            return camera;
        }

        /// <summary>P1's wiring file (217's Wiring\CentralServer.xml, copied beside the tests).</summary>
        private static void Wire()
        {
            string wiring = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "CentralServer.xml");
            // Pushes the copied wiring file as a file URI. Only the first test calls this; the
            // others build their collaborators directly.
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });
        }

        private readonly Server server = new Server();
        private readonly ManualTimer timer = new ManualTimer();
        private readonly Guid amg = Guid.NewGuid();
        private readonly List<IAmgMonitorPosition> wall = new List<IAmgMonitorPosition>();
        /// <summary>
        /// The factory type is non-public, so it is found by name and built with a null first
        /// argument and the local Auth provider.
        /// </summary>
        private readonly ISequenceFactory factory = (ISequenceFactory)Activator.CreateInstance(
            typeof(AmgSequence).Assembly.GetType("Ixdalin.Vms.Service.Server.Modules.Amg.AmgSequences.AmgSequenceFactory", true),
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { null, new Auth() }, null);

        private sealed class Auth : IAuthenticationProvider
        {
            /// <summary>
            /// Every call gets the constant security context "operator"; the authentication context
            /// is null.
            /// </summary>
            public object GetSecurityContext() => "operator";
            public System.Collections.Hashtable GetAuthenticationContext(object securityContext) => null;
        }

        public AmgSequenceTests()
        {
            // Builds P0..P4 in column order, each holding a reference to the same wall list.
            for (int i = 0; i < 5; i++)
            {
                wall.Add(new Position(amg, i, wall));
            }
        }

        /// <summary>
        /// Steps come in pairs of dwell seconds and a camera array. For example, (2, [A, B], 5,
        /// [C]) gives step 0 a 2 s dwell with A at action position 0 and B at 1, and step 1 a 5 s
        /// dwell with C at 0.
        /// </summary>
        private AmgSequence Sequence(ISequenceManager manager, ISequenceOperand operand, params object[] steps)
        {
            var sequence = new AmgSequence("S", manager, timer, Guid.NewGuid(), 1, (AmgSequenceOperand)operand, server);
            for (int i = 0; i < steps.Length; i += 2)
            {
                // Step numbers are i / 2, so they run 0, 1, 2 over the pairs.
                var step = new SequenceStep(i / 2, (int)steps[i]);
                int position = 0;
                foreach (var cam in (ICamera[])steps[i + 1])
                {
                    // The last argument is false only for a null camera, which is how a step with
                    // an empty slot is built.
                    step.SequenceActions.Add(factory.CreateSequenceAction(cam, position++, 0, CameraFunction.None, cam != null));
                }
                sequence.SequenceSteps.Add(step);
            }
            return sequence;
        }

        [Fact]
        public void SequenceShowsEachStepOnTheAllowedPositionsForItsDwellTimeAndReleasesThemWhenUnloaded()
        {
            Wire();
            var manager = ServiceProvider.GetObject<SequenceManager>("SequenceManager");
            var discovery = ServiceProvider.GetObject<IAmgSequenceDiscoveryService>("AmgSequenceDiscoveryService");
            var operands = ServiceProvider.GetObject<IAmgSequenceOperandFactory>("AmgSequenceOperandFactory");
            // Start at P0: the positions after it are P1..P4, of which P2 is not allowed.
            var operand = operands.CreateOperand(wall[0], new[] { wall[1], wall[3], wall[4] });
            var sequence = Sequence(manager, operand, 2, new[] { Cam("A"), Cam("B") }, 5, new[] { Cam("C") });

            // The sequence is started directly from this test.
            sequence.PlayForward();

            // Step 0 puts A on P1 and B on P3, skipping P2, which the operand does not allow.
            Assert.Equal(new[] { "P1=A", "P3=B" }, server.Shown);
            Assert.Equal(sequence.RuntimeID, server.Held[wall[1]]);
            Assert.Equal(sequence.RuntimeID, server.Held[wall[3]]);
            Assert.Same(sequence, discovery.Find(wall[3]));
            Assert.Equal(SequenceState.PlayForward, sequence.State);
            Assert.True(timer.Running);
            // The 2 s dwell of step 0 becomes a 2000 ms interval.
            Assert.Equal(2000, timer.Interval);

            // Ending the dwell moves to step 1: C goes to the first allowed position, P1, and the
            // interval becomes 5000.
            timer.Elapse();

            Assert.Equal("P1=C", server.Shown.Last());
            Assert.Equal(5000, timer.Interval);
            Assert.True(timer.Running);

            // Another sequence has taken P3 meanwhile: unloading releases only P1.
            server.Held[wall[3]] = Guid.NewGuid();
            sequence.Unload();

            // P1, still held by this sequence, is released to Guid.Empty. P3 keeps the other
            // sequence's id, and the AMG matrix is updated exactly once.
            Assert.Equal(Guid.Empty, server.Held[wall[1]]);
            Assert.NotEqual(Guid.Empty, server.Held[wall[3]]);
            Assert.Equal(new[] { amg }, server.Updated);
            Assert.Empty(discovery.FindAll());
            Assert.False(timer.Running);
        }

        [Fact]
        public void ManualSteppingPausesSkipsEmptyStepsAndWraps()
        {
            // The operand starts at P0 and allows the whole wall, so its positions are P1..P4.
            var operand = new AmgSequenceOperandFactoryCaller().Create(wall[0], wall);
            // Three steps: A for 3 s, an empty slot for 3 s, and C for 4 s.
            var sequence = Sequence(new SequenceManager(), operand, 3, new[] { Cam("A") }, 3, new ICamera[] { null }, 4, new[] { Cam("C") });
            sequence.PlayForward();

            // Stepping by hand pauses the sequence and stops the timer. It also skips the empty
            // step, so it lands on C.
            sequence.StepForward();

            Assert.Equal(SequenceState.Pause, sequence.State);
            Assert.False(timer.Running);
            Assert.Equal("P1=C", server.Shown.Last());

            // Stepping forward from the last step wraps to step 0 (A); stepping backward from
            // there wraps back to C.
            sequence.StepForward();
            Assert.Equal("P1=A", server.Shown.Last());
            sequence.StepBackward();
            Assert.Equal("P1=C", server.Shown.Last());

            // Playing backward from C uses C's own dwell, 4000 ms. When it elapses, the empty step
            // is skipped, A is shown, and A's 3000 ms is set.
            sequence.PlayBackward();
            Assert.Equal(4000, timer.Interval);
            timer.Elapse();
            Assert.Equal("P1=A", server.Shown.Last());
            Assert.Equal(3000, timer.Interval);
        }

        [Fact]
        public void SequenceWithMoreCamerasThanPositionsIsCutToThePositions()
        {
            // The operand starts at P2, so only P3 and P4 remain and three cameras per step do not
            // fit.
            var operand = new AmgSequenceOperandFactoryCaller().Create(wall[2], wall);
            var sequence = Sequence(new SequenceManager(), operand, 1, new[] { Cam("A"), Cam("B"), Cam("C") }, 1, new[] { Cam("D"), Cam("E"), Cam("F") });
            // AmgSequenceService is non-public, so it is found by name and built with a single
            // null argument.
            var service = (ISequenceService)Activator.CreateInstance(
                typeof(AmgSequence).Assembly.GetType("Ixdalin.Vms.Service.Server.Modules.Amg.AmgSequences.AmgSequenceService", true),
                new object[] { null });

            Assert.True(service.SequenceExceedsSpace(sequence, operand));
            service.CutSequenceIfExceeds(sequence, operand);

            // After cutting, every step keeps two actions, one for each remaining position, and
            // the sequence no longer exceeds the space.
            Assert.All(sequence.SequenceSteps, s => Assert.Equal(2, s.SequenceActions.Count));
            Assert.False(service.SequenceExceedsSpace(sequence, operand));
        }

        private sealed class AmgSequenceOperandFactoryCaller
        {
            /// <summary>
            /// The true argument lets Activator use the factory's non-public parameterless
            /// constructor.
            /// </summary>
            private readonly IAmgSequenceOperandFactory factory = (IAmgSequenceOperandFactory)Activator.CreateInstance(
                typeof(AmgSequence).Assembly.GetType("Ixdalin.Vms.Service.Server.Modules.Amg.AmgSequences.AmgSequenceOperandFactory", true), true);

            public ISequenceOperand Create(IAmgMonitorPosition start, IEnumerable<IAmgMonitorPosition> allowed) => factory.CreateOperand(start, allowed);
        }
    }
}
