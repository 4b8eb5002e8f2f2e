/*
 * Runs the storage discoverer end to end against RCP devices registered by host name. A helper
 * starts one discovery and blocks until the completion event hands back its result. The tests then
 * check the targets and LUNs parsed from the device's XML answer, or the error reported when no
 * device answers.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using Ixdalin.Vms.Client.ConfigClient.Scan.VrmStorageDiscovery.Impl;
using Ixdalin.Vms.Client.ConfigClient.Scan.VrmStorageDiscovery.Interfaces;
using Vcs.RcpPlus;
using Xunit;

namespace Ixdalin.Tests.ConfigClientScan
{
    public class StorageDiscovererTests
    {
        private static DiscoveryFinishedArgs Discover(string vrmUrl, string iScsiAddress)
        {
            // The handler is subscribed before StartDiscovery, so a finish raised during that call
            // is still caught.
            IStorageDiscoverer discoverer = new StorageDiscoverer();
            DiscoveryFinishedArgs result = null;
            using (var done = new ManualResetEventSlim())
            {
                discoverer.DiscoveryFinished += (s, e) => { result = e; done.Set(); };
                discoverer.StartDiscovery(vrmUrl, iScsiAddress);
                // Waiting at most 5000 ms makes the test fail, rather than hang, when
                // DiscoveryFinished is never raised.
                Assert.True(done.Wait(5000));
            }
            return result;
        }

        [Fact]
        public void Discovery_reads_targets_and_luns_and_drops_targets_without_luns()
        {
            var vrm = StandInRcpDevices.Add("vrm-discovery.test");
            string reply = "<iSCSI>"
                + "<Target><TargetAddress>a</TargetAddress><ReportLun><L><Lun>0</Lun><SizeMB>100</SizeMB></L><L><Lun>3</Lun><SizeMB>200</SizeMB></L></ReportLun></Target>"
                + "<Target><TargetAddress>b</TargetAddress><ReportLun /></Target>"
                + "<Target><TargetAddress>c</TargetAddress><ReportLun><L><Lun>7</Lun><SizeMB>50</SizeMB></L></ReportLun></Target>"
                + "</iSCSI>";
            // The answer is the XML encoded as big-endian UTF-16 with a terminating NUL character
            // appended.
            vrm.SetAnswer((OpCode)0x9CC0C30, Encoding.BigEndianUnicode.GetBytes(reply + "\0"));

            var result = Discover("rcpp://vrm-discovery.test", "127.0.0.1");

            Assert.Equal(StorageDiscoveryError.NoError, result.StorageDiscoveryError);
            Assert.Equal("127.0.0.1", result.Storage.IpAddress);
            // Target ids are positions in the reply, not a running count. Target b has an empty
            // ReportLun and is dropped, so c keeps id 2 rather than becoming 1.
            Assert.Equal(new[] { 0, 2 }, result.Storage.Targets.Select(t => t.Id));
            // LUN ids are taken from the Lun elements (0 and 3), not from their order within
            // ReportLun.
            Assert.Equal(new[] { 0, 3 }, result.Storage.Targets[0].Luns.Select(l => l.Id));
            Assert.Equal(200, result.Storage.Targets[0].Luns[1].SizeMB);
            // The device must have recorded, under index 0, the iSCSI address passed to
            // StartDiscovery as four raw bytes.
            Assert.Equal(new byte[] { 127, 0, 0, 1 }, vrm.GetValue((OpCode)0x9CC0C30, 0));
        }

        [Fact]
        public void Discovery_reports_an_rcp_error_when_the_manager_does_not_answer()
        {
            // No device is registered under this host, so the request gets no answer.
            var result = Discover("rcpp://vrm-unknown.test", "127.0.0.1");

            Assert.Equal(StorageDiscoveryError.RcpError, result.StorageDiscoveryError);
            // Even on failure the result carries a Storage with an empty target list, not a null
            // one.
            Assert.Empty(result.Storage.Targets);
        }
    }
}
