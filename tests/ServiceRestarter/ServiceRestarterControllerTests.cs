/*
 * Drives ServiceRestarterController.Restart with scripted fakes and checks the order of the calls
 * it makes. FakeService records Stop, Start and each wait, and answers each wait with the next
 * queued outcome. FakeHelper records kills and exits instead of performing them. The traces show
 * the sequence: stop and wait for Stopped, repeat up to the retry count on timeouts, then kill the
 * process by the service name and wait once more, and exit with ShutdownImpossible if that wait
 * also times out.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using Ixdalin.ServiceRestarter;
using Xunit;

namespace Ixdalin.Tests.ServiceRestarter
{
    public class ServiceRestarterControllerTests
    {
        /// <summary>
        /// Passed as the controller's exit timeout, it shows up in the traces as the 3-second wait
        /// and as the kill timeout of 3000, in milliseconds.
        /// </summary>
        private static readonly TimeSpan ExitTimeout = TimeSpan.FromSeconds(3);

        /// <summary>
        /// A service whose status is set by the test; each WaitForStatus takes the next scripted
        /// outcome (true: reaches Stopped, false: times out).
        /// </summary>
        private sealed class FakeService : IServiceController
        {
            public ServiceControllerStatus Status { get; set; }
            public Queue<bool> WaitOutcomes = new Queue<bool>();
            public List<string> Calls = new List<string>();
            public string Name => "Demo Service";

            public void Start()
            {
                Calls.Add("Start");
                Status = ServiceControllerStatus.Running;
            }

            public void Stop()
            {
                Calls.Add("Stop");
            }

            public void WaitForStatus(ServiceControllerStatus status, TimeSpan timeout)
            {
                Calls.Add("Wait " + status + " " + timeout.TotalSeconds);
                // Dequeue throws InvalidOperationException on an empty queue, so each test must
                // queue exactly as many outcomes as the waits it expects, and an unexpected extra
                // wait fails the test.
                if (!WaitOutcomes.Dequeue())
                {
                    // The System.ServiceProcess timeout type is named in full because
                    // System.TimeoutException is also in scope through using System.
                    throw new System.ServiceProcess.TimeoutException("timed out");
                }
                Status = status;
            }
        }

        private sealed class FakeHelper : IServiceRestarterHelper
        {
            public List<string> Calls = new List<string>();

            public void DoExit(ServiceRestarterErrorCodes exitValue)
            {
                Calls.Add("Exit " + exitValue);
            }

            public void TerminateProcess(string name, int timeout, bool processHasGui)
            {
                Calls.Add("Kill " + name + " " + timeout + " " + processHasGui);
            }
        }

        private static void Restart(FakeService service, FakeHelper helper, int retries)
        {
            new ServiceRestarterController(service, TimeSpan.FromMinutes(2), ExitTimeout, retries, helper).Restart();
        }

        [Fact]
        public void Restart_StopsWaitsForStoppedAndStartsAgain()
        {
            var service = new FakeService { Status = ServiceControllerStatus.Running };
            service.WaitOutcomes.Enqueue(true);
            var helper = new FakeHelper();

            Restart(service, helper, 1);

            Assert.Equal(new[] { "Stop", "Wait Stopped 3", "Start" }, service.Calls);
            Assert.Empty(helper.Calls);
        }

        [Fact]
        public void Restart_RetriesTheStopAfterATimeout()
        {
            var service = new FakeService { Status = ServiceControllerStatus.Running };
            service.WaitOutcomes.Enqueue(false);
            service.WaitOutcomes.Enqueue(true);
            var helper = new FakeHelper();

            Restart(service, helper, 2);

            Assert.Equal(new[] { "Stop", "Wait Stopped 3", "Stop", "Wait Stopped 3", "Start" }, service.Calls);
            Assert.Empty(helper.Calls);
        }

        [Fact]
        public void Restart_KillsByDisplayNameWhenTheStopTimesOut_AndExitsWhenThatFailsToo()
        {
            var service = new FakeService { Status = ServiceControllerStatus.Running };
            service.WaitOutcomes.Enqueue(false);
            service.WaitOutcomes.Enqueue(false);
            var helper = new FakeHelper();

            Restart(service, helper, 1);

            // The service trace here is Stop, Wait, Wait: one stop attempt for one retry, then the
            // wait after the kill. DoExit only records and returns, so the absence of Start shows
            // that the controller itself skips the start after calling it.
            Assert.Equal(new[] { "Kill Demo Service 3000 False", "Exit ShutdownImpossible" }, helper.Calls);
            Assert.DoesNotContain("Start", service.Calls);
        }

        [Fact]
        public void Restart_StartsAfterTheKillWhenTheServiceThenStops()
        {
            // A hanging StopPending service is not sent another stop; it goes straight to the kill.
            var service = new FakeService { Status = ServiceControllerStatus.StopPending };
            service.WaitOutcomes.Enqueue(true);
            var helper = new FakeHelper();

            Restart(service, helper, 1);

            Assert.Equal(new[] { "Kill Demo Service 3000 False" }, helper.Calls);
            Assert.Equal(new[] { "Wait Stopped 3", "Start" }, service.Calls);
        }
    }
}
