/*
 * Exercises ParserEngine through one GenericCmdParser for "Camera" that takes two parameters.
 * Parsed commands go to a RecordingAction, which either records them or throws a preset failure.
 * xUnit builds a new class instance for every test, so mode switches and failures set in one test
 * never reach another. The tests fix semicolon splitting, case-insensitive mnemonics, switching
 * between hex and decimal, and which exception types reach the caller for bad input or a failing
 * action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Shared.CclParser;
using Xunit;

namespace Ixdalin.Tests.CclParser
{
    public class ParserEngineTests
    {
        /// <summary>
        /// Hands each received command to the test; if Failure is set it throws that instead, which
        /// lets the tests observe how the engine maps errors raised by actions.
        /// </summary>
        private sealed class RecordingAction : ICmdAction
        {
            public readonly List<ICclCommand> Commands = new List<ICclCommand>();
            public Exception Failure;

            public void Execute(ICclCommand cmd)
            {
                // Throwing before the Add leaves Commands unchanged on a failing call, so the
                // tests can assert that nothing ran.
                if (Failure != null) throw Failure;
                Commands.Add(cmd);
            }
        }

        private readonly ParserEngine engine = new ParserEngine();
        private readonly RecordingAction action = new RecordingAction();

        public ParserEngineTests()
        {
            // Registered while the engine is in decimal mode; the bad-argument cases show the 2 is
            // the exact parameter count ("camera 1" is too few, "camera 1 2 3" too many).
            engine.Add(new GenericCmdParser("Camera", 2), action);
        }

        [Fact]
        public void DecimalLineRunsEachCommandInOrder()
        {
            // Spaces around the line and the empty segment between ";;" yield no commands, and
            // "0x10" is read as 16 even in decimal mode while "-3" keeps its sign.
            engine.Parse("  camera 10 20;CAMERA 0x10 -3;; ");

            Assert.Equal(new[] { "CAMERA", "CAMERA" }, action.Commands.Select(c => c.Mnemonic));
            Assert.Equal(new[] { 10, 20 }, action.Commands[0].Params);
            Assert.Equal(new[] { 16, -3 }, action.Commands[1].Params);
        }

        [Fact]
        public void HexSwitchesRegisteredParsersAndDecimalSwitchesBack()
        {
            // After "hex", "10" reads as 16 and "0m10" reads as decimal 10, so 0m forces decimal;
            // "decimal" then restores plain decimal reading and leaves Mode at Decimal.
            engine.Parse("hex; camera 10 0m10; decimal; camera 10 1");

            Assert.Equal(ParseMode.Decimal, engine.Mode);
            Assert.Equal(new[] { 16, 10 }, action.Commands[0].Params);
            Assert.Equal(new[] { 10, 1 }, action.Commands[1].Params);
        }

        [Fact]
        public void ParserAddedInHexModeParsesHex()
        {
            // The mode is set before the parser exists, so the test only passes if Add gives a new
            // parser the engine's current mode ("1F" becomes 31).
            engine.Mode = ParseMode.Hexadecimal;
            var late = new RecordingAction();
            engine.Add(new GenericCmdParser("MON", 1), late);

            engine.Parse("MON 1F");

            Assert.Equal(new[] { 31 }, late.Commands[0].Params);
        }

        [Theory]
        [InlineData("camera 1", typeof(NotEnoughArgumentsException))]
        [InlineData("camera 1 2 3", typeof(TooManyArgumentsException))]
        [InlineData("camera 1 x", typeof(NonNumericArgumentException))]
        [InlineData("camera 1 0x100000000", typeof(Ixdalin.Vms.Shared.CclParser.ArgumentOutOfRangeException))]
        public void BadArgumentsThrowTheirConsoleError(string line, Type expected)
        {
            // Each line fails on its only command, so the action is never called; every console
            // error message begins with "Error:", and 0x100000000 needs more than 32 bits.
            var ex = Assert.Throws(expected, () => engine.Parse(line));

            Assert.StartsWith("Error:", ex.Message);
            Assert.Empty(action.Commands);
        }

        [Fact]
        public void UnknownCommandStopsTheRestOfTheLine()
        {
            // The first command runs and the unknown segment throws with its full text "zoom 3"
            // quoted, so the third command is never reached.
            var ex = Assert.Throws<CommandNotFoundException>(() => engine.Parse("camera 1 2; zoom 3; camera 4 5"));

            Assert.Equal("Error:  Console Command \"zoom 3\" not found", ex.Message);
            Assert.Single(action.Commands);
        }

        [Fact]
        public void ActionConsoleErrorPassesUnchanged()
        {
            // A console error thrown by the action reaches the caller as the same type, not
            // wrapped.
            action.Failure = new InvalidCameraException();

            Assert.Throws<InvalidCameraException>(() => engine.Parse("camera 1 2"));
        }

        [Fact]
        public void OtherActionFailureBecomesOutOfRange()
        {
            // Any other exception from the action surfaces as the parser's own
            // ArgumentOutOfRangeException, not the System one.
            action.Failure = new InvalidOperationException("boom");

            Assert.Throws<Ixdalin.Vms.Shared.CclParser.ArgumentOutOfRangeException>(() => engine.Parse("camera 1 2"));
        }
    }
}
