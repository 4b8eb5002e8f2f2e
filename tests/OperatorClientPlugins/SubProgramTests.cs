using System.Collections.Generic;
using System.IO;
using System.Threading;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Client.OpClient.SubPrograms;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Xunit;

namespace Ixdalin.Tests.OperatorClientPlugins
{
    public class SubProgramTests
    {
        private class SubProgram : ISubProgramOrMonitorWall
        {
            public Dictionary<string, string> InterpretResourceData { get; set; }
            public bool IsMonitorWall => false;
        }

        /// <summary>The operator's launch action of the wired sub-programs (081) starts the sub-program's file with its arguments.</summary>
        [Fact]
        public void TheWiredLaunchActionStartsTheSubProgram()
        {
            ComponentWiring.Push();
            string output = Path.GetTempFileName();
            File.Delete(output);
            // The sub-program stays up a moment: the launch logs its process name, which an exited process no longer has.
            var subProgram = new SubProgram
            {
                InterpretResourceData = new Dictionary<string, string>
                {
                    { "FileName", "/bin/sh" }, { "Arguments", "-c \"echo started > " + output + "; sleep 2\"" }, { "DisplayName", "Shell" }
                }
            };

            bool acted = ServiceProvider.GetObject<IAction>("SubProgramsLaunchAction").PerformAction(subProgram);
            for (int i = 0; i < 100 && !File.Exists(output); i++)
            {
                Thread.Sleep(50);
            }

            Assert.True(acted);
            Assert.True(File.Exists(output));
            Assert.False(ServiceProvider.GetObject<IAction>("SubProgramsLaunchAction").PerformAction(new object()));
            File.Delete(output);
        }

        /// <summary>A sub-program whose file can't be started gives the launch error the operator is shown, naming the file.</summary>
        [Fact]
        public void ASubProgramThatCannotStartGivesTheLaunchErrorNamingItsFile()
        {
            ComponentWiring.Push();
            var data = new Dictionary<string, string> { { "FileName", "/nonexistent/viewer" }, { "Arguments", "" }, { "DisplayName", "Viewer" } };

            var error = Assert.Throws<SubProgramsLaunchException>(() => ServiceProvider.GetObject<ISubProgramsLaunchService>().LaunchSubProgram(data));

            Assert.EndsWith("\r\n/nonexistent/viewer", error.Message);
        }
    }
}
