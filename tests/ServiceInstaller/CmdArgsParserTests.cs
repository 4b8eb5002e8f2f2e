/*
 * Tests how CmdArgsParser reads a service install command line. GetServiceArguments takes the
 * positional values in order (executable, name, display name, description, then the optional
 * dependencies, user and password) along with the startup mode, skipping switches that start with
 * - or /. GetStartupArgument reads the startup switch on its own, and GetConfigArgs collects
 * recovery actions and failure parameters into a RecoverySection. The first argument, service, is
 * never one of the values. Parse flattens the seven outputs into an array so tests can compare
 * them at once.
 */
using System.Linq;
using Ixdalin.Vms.Core.ServiceInstaller;
using Ixdalin.Vms.Core.ServiceInstaller.CmdArgs;
using Ixdalin.Vms.Core.ServiceInstaller.Configuration;
using Ixdalin.Win32;
using Xunit;

namespace Ixdalin.Tests.ServiceInstaller
{
    public class CmdArgsParserTests
    {
        // Lies beside the parser's assembly, where a bare exe name is looked up.
        private const string Exe = "Ixdalin.Vms.Core.ServiceInstaller.exe";

        private static bool Parse(string[] args, out string[] values, out ServiceStartType startType)
        {
            // All seven strings come back through out parameters, and ok is false when the
            // arguments are rejected.
            var ok = new CmdArgsParser().GetServiceArguments(args, out var exe, out var name, out var display,
                out var description, out var dependencies, out var user, out var password, out startType);
            values = new[] { exe, name, display, description, dependencies, user, password };
            return ok;
        }

        [Fact]
        public void SwitchesAreLeftOutOfThePositionalValues()
        {
            Assert.True(Parse(new[] { "service", "-startup=manual", Exe, "Svc", "Svc display", "/failureCountResetSeconds=5", "Svc text", "Dep", "usr", "pwd" },
                out var values, out var startType));

            // Only the ending is checked, because the parser may return the bare name with a
            // directory in front of it.
            Assert.EndsWith(Exe, values[0]);
            Assert.Equal(new[] { "Svc", "Svc display", "Svc text", "Dep", "usr", "pwd" }, values.Skip(1));
            Assert.Equal(ServiceStartType.Manual, startType);
        }

        [Fact]
        public void OptionalValuesStayUnsetWithoutThem()
        {
            Assert.True(Parse(new[] { "service", Exe, "Svc", "Svc display", "Svc text" }, out var values, out var startType));

            // Missing dependencies come back as an empty string but a missing user as null, and
            // the startup mode defaults to Automatic.
            Assert.Equal(string.Empty, values[4]);
            Assert.Null(values[5]);
            Assert.Equal(ServiceStartType.Automatic, startType);
        }

        [Fact]
        public void FewerThanFivePositionalValuesAreRejected()
        {
            // The startup switch is not counted, which leaves only four positional values.
            Assert.False(Parse(new[] { "service", Exe, "Svc", "Svc display", "-startup=manual" }, out _, out _));
        }

        [Fact]
        public void AMissingExecutableIsRejected()
        {
            // Five values are present, but the named executable cannot be found, so parsing fails.
            Assert.False(Parse(new[] { "service", "NoSuchService.exe", "Svc", "Svc display", "Svc text" }, out _, out _));
        }

        [Fact]
        public void StartupModeIsCaseSensitive()
        {
            // Manual with a capital M does not match, so false is returned and the out value stays
            // Automatic.
            Assert.False(new CmdArgsParser().GetStartupArgument(new[] { "-startup=Manual" }, out var startType));
            Assert.Equal(ServiceStartType.Automatic, startType);
        }

        [Fact]
        public void RecoverySwitchesFillTheSection()
        {
            // Only actions that give both a type and a delay are kept, so the third one, with no
            // delay, is dropped, and - and / prefixes both work. The later non-numeric
            // failureCountResetSeconds=x leaves 86400 in place, and the unknown failure switch is
            // ignored.
            RecoverySection section = new CmdArgsParser().GetConfigArgs(new[]
            {
                "service", "-action type=Restart delayMilliseconds=60000", "/action type=Reboot delayMilliseconds=1000",
                "-action type=Restart", "-failureCountResetSeconds=86400", "-failureRunCommand=notify", "-failureRebootMessage=bye",
                "-failureCountResetSeconds=x", "-failureUnknown=1"
            });

            var actions = section.Actions.Cast<RecoveryElement>().Select(a => (a.Type, a.DelayMilliseconds));
            Assert.Equal(new[] { (RecoveryActionType.Restart, 60000), (RecoveryActionType.Reboot, 1000) }, actions);
            Assert.Equal(86400, section.Params.FailureCountResetSeconds);
            Assert.Equal("notify", section.Params.FailureRunCommand);
            Assert.Equal("bye", section.Params.FailureRebootMessage);
        }

        [Fact]
        public void ARunCommandPathAndARebootMessageWithSpacesAreKeptWhole()
        {
            RecoverySection section = new CmdArgsParser().GetConfigArgs(new[]
            {
                "service", @"-failureRunCommand=C:\Tools\notify.exe", "-failureRebootMessage=Going down now"
            });

            // Each value runs to the end of its argument, so the colon, the backslashes and the
            // spaces all survive.
            Assert.Equal(@"C:\Tools\notify.exe", section.Params.FailureRunCommand);
            Assert.Equal("Going down now", section.Params.FailureRebootMessage);
        }

        [Fact]
        public void AnActionSplitOverSeveralArgumentsIsNotTakenForPositionalValues()
        {
            // The action switch arrives as three separate arguments, with type and delay following
            // on their own.
            var args = new[] { "service", Exe, "Svc", "Svc display", "Svc text", "-action", "type=Restart", "delayMilliseconds=60000" };

            Assert.True(Parse(args, out var values, out _));

            // type=Restart and delayMilliseconds=60000 are not taken as dependencies and user, so
            // both stay unset.
            Assert.Equal(string.Empty, values[4]);
            Assert.Null(values[5]);
            // GetConfigArgs joins the pieces back into one Restart action with a delay of 60000
            // ms.
            var actions = new CmdArgsParser().GetConfigArgs(args).Actions.Cast<RecoveryElement>().Select(a => (a.Type, a.DelayMilliseconds));
            Assert.Equal(new[] { (RecoveryActionType.Restart, 60000) }, actions);
        }
    }
}
