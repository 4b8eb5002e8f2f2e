/*
 * Registers FakeSdk as the object "Sdk" in a pushed service-provider context, then feeds CCL
 * command lines to a ParserEngine whose command parsers are paired with actions, and checks the
 * SDK calls those actions make. FakeSdk records each call as text in the static Calls list, which
 * the constructor clears before every test. Logical numbers become Guids whose first four bytes
 * hold the number, so the logged text shows the numbers again; numbers outside 1..9 become
 * Guid.Empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.SDK;
using Ixdalin.Vms.Shared.CclActions;
using Ixdalin.Vms.Shared.CclParser;
using Xunit;

namespace Ixdalin.Tests.Ccl
{
    /// <summary>
    /// The SDK managers the actions resolve through the service provider: logical numbers 1..9 exist, decoder 1
    /// shows sequence 1; every call is logged.
    /// </summary>
    public class FakeSdk : ICameraManager, IDecoderManager, IDomeCameraManager, ISequenceManager, IVirtualInputManager
    {
        /// <summary>
        /// Static, so it outlives each test instance; the Ccl collection keeps tests from adding to
        /// it at the same time.
        /// </summary>
        public static readonly List<string> Calls = new List<string>();

        /// <summary>
        /// Example: Id(3) is a Guid whose first int is 3 and whose other parts are zero, while
        /// Id(20) and Id(0) give Guid.Empty, the value the tests use for unknown numbers.
        /// </summary>
        private static Guid Id(int n) => n >= 1 && n <= 9 ? new Guid(n, 0, 0, new byte[8]) : Guid.Empty;

        /// <summary>
        /// Reads back the first int of the Guid's bytes: a device made from Id(3) gives 3, one made
        /// from Guid.Empty gives 0.
        /// </summary>
        private static int N(Device d) => BitConverter.ToInt32(d.Id.ToByteArray(), 0);

        private static void Log(string call) { lock (Calls) Calls.Add(call); }

        public Camera GetCameraByLogicalNumber(int n) => new Camera(Id(n));
        public DomeCamera GetDomeCameraByLogicalNumber(int n) => new DomeCamera(Id(n));
        public Decoder GetDecoderByLogicalNumber(int n) => new Decoder(Id(n));
        public VirtualInput GetVirtualInputByNumber(int n) => new VirtualInput(Id(n));
        public SequenceSeed GetSequenceSeedByLogicalNumber(int n) => new SequenceSeed(Id(n));
        /// <summary>
        /// Only decoder 1 has a sequence; any other decoder gets one built on Guid.Empty, which
        /// "monhold 2" turns into InvalidSequenceException.
        /// </summary>
        public Sequence GetSequenceOnDecoder(Decoder d) => new Sequence(N(d) == 1 ? Id(1) : Guid.Empty);
        public void DisplayCamera(Decoder d, Camera c) => Log($"Display {N(d)} {N(c)}");
        public void DisplaySequence(Decoder d, SequenceSeed s) => Log($"DisplaySequence {N(d)}");
        public void PanTiltZoom(DomeCamera d, int p, int t, int z) => Log($"PTZ {N(d)} {p} {t} {z}");
        public void Focus(DomeCamera d, int speed) => Log($"Focus {N(d)} {speed}");
        public void Iris(DomeCamera d, int speed) => Log($"Iris {N(d)} {speed}");
        public void MoveToPredefinedPosition(DomeCamera d, int position) => Log($"Preset {N(d)} {position}");
        public void SavePosition(DomeCamera d, int position) => Log($"Save {N(d)} {position}");
        public void AuxOn(DomeCamera d, int aux) => Log($"AuxOn {N(d)} {aux}");
        public void AuxOff(DomeCamera d, int aux) => Log($"AuxOff {N(d)} {aux}");
        public void PlayForward(Sequence s) => Log("Forward");
        public void PlayBackward(Sequence s) => Log("Backward");
        public void Pause(Sequence s) => Log("Pause");
        public void Unload(Sequence s) => Log("Unload");
        public void SwitchOn(VirtualInput i) => Log($"On {N(i)}");
        public void SwitchOff(VirtualInput i) => Log($"Off {N(i)}");
    }

    /// <summary>
    /// Calls and the pushed context are process-wide, so tests in this collection must not run in
    /// parallel.
    /// </summary>
    [CollectionDefinition("Ccl", DisableParallelization = true)]
    public class CclCollection
    {
    }

    /// <summary>
    /// CCL command lines run through the parser engine into the actions, which drive the SDK managers.
    /// </summary>
    [Collection("Ccl")]
    public class CclActionsTests
    {
        private readonly ParserEngine engine = new ParserEngine();

        public CclActionsTests()
        {
            // The object file names FakeSdk by its full type name and assembly name; it is deleted
            // right after the push.
            string path = Path.Combine(Path.GetTempPath(), "ccl-" + Guid.NewGuid() + ".xml");
            File.WriteAllText(path, "<objects xmlns='http://www.springframework.net'><object id='Sdk' type='"
                + typeof(FakeSdk).FullName + ", " + typeof(FakeSdk).Assembly.GetName().Name + "'/></objects>");
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + path });
            File.Delete(path);
            // xUnit makes a new instance for each test, so this clears the calls left by the
            // previous test.
            lock (FakeSdk.Calls) FakeSdk.Calls.Clear();

            // Each parser's number matches the argument count the tests give that command, e.g.
            // three for "lcmp 3 2 7".
            engine.Add(new GenericCmdParser("LCMP", 3), new LcmpAction());
            engine.Add(new GenericCmdParser("MONHOLD", 1), new MonHoldAction());
            engine.Add(new GenericCmdParser("RC", 3), new RCAction());
            engine.Add(new GenericCmdParser("VARSPEED", 5), new VarSpeedActionFix());
            engine.Add(new GenericCmdParser("ALARMON", 1), new AlarmOnAction());
        }

        [Fact]
        public void LcmpSendsDomeToPresetAndShowsItOnTheMonitor()
        {
            // Commands separated by ';' run in order, so the preset comes before the display and
            // the virtual input.
            engine.Parse("lcmp 3 2 7; alarmon 5");

            Assert.Equal(new[] { "Preset 3 7", "Display 2 3", "On 5" }, FakeSdk.Calls);
        }

        [Fact]
        public void UnknownMonitorFailsAfterTheDomeMoved()
        {
            // Monitor 20 lies outside 1..9; the dome has already gone to preset 7 when the monitor
            // is rejected, so that call stays logged.
            Assert.Throws<Ixdalin.Vms.Shared.CclParser.ArgumentOutOfRangeException>(() => engine.Parse("lcmp 3 20 7"));

            Assert.Equal(new[] { "Preset 3 7" }, FakeSdk.Calls);
        }

        [Fact]
        public void UnknownCameraOrNoSequenceAreConsoleErrors()
        {
            // Camera 30 fails before any call is logged, and decoder 2 has no sequence; only
            // "monhold 1" reaches Pause.
            Assert.Throws<InvalidCameraException>(() => engine.Parse("lcmp 30 2 7"));
            Assert.Throws<InvalidSequenceException>(() => engine.Parse("monhold 2"));
            engine.Parse("monhold 1");

            Assert.Equal(new[] { "Pause" }, FakeSdk.Calls);
        }

        [Fact]
        public void RcMapsOpcodeAndDataToAuxAndOneBasedPresets()
        {
            // Data 0 and 4 become presets 1 and 5, data 5 and 10 become aux 2 and 7, and the last
            // command, with data 3, adds no call.
            engine.Parse("rc 4 1 5; rc 4 11 10; rc 4 2 0; rc 4 12 4; rc 4 1 3");

            Assert.Equal(new[] { "AuxOn 4 2", "AuxOff 4 7", "Preset 4 1", "Save 4 5" }, FakeSdk.Calls);
        }

        [Fact]
        public void VarSpeedFixScalesSpeedsAndHonoursCombinedIris()
        {
            // PanRight | TiltDown | ZoomIn | IrisOpen
            engine.Parse("varspeed 3 15 9 7 549");

            // Pan 15 and zoom 7 become 100, tilt 9 becomes -60 for downward, and the iris opens at
            // 100 in a separate call after the PTZ call.
            Assert.Equal(new[] { "PTZ 3 100 -60 100", "Iris 3 100" }, FakeSdk.Calls);
        }

        [Fact]
        public void VarSpeedTiltsWithTheTiltSpeedAndZoomsOutWithTheZoomSpeed()
        {
            // A separate engine runs the unfixed VarSpeedAction; FakeSdk still comes from the
            // context the constructor pushed.
            var plain = new ParserEngine();
            plain.Add(new GenericCmdParser("VARSPEED", 5), new VarSpeedAction());

            // TiltUp, TiltDown, ZoomOut, each with tilt speed 8 and zoom speed 4
            plain.Parse("varspeed 3 0 8 4 8; varspeed 3 0 8 4 4; varspeed 3 0 8 4 16");

            // Tilt speed 8 gives 50 up and -50 down, zoom speed 4 gives -25 for zoom out, and pan
            // speed 0 gives 0.
            Assert.Equal(new[] { "PTZ 3 0 50 0", "PTZ 3 0 -50 0", "PTZ 3 0 0 -25" }, FakeSdk.Calls);
        }
    }
}
