/*
 * Runs intrusion panel scans through the scanner factory from the central server wiring, against
 * panel description files in a temporary folder named by an environment variable. Each test starts
 * scans by address, port and password, then polls until the scan leaves Scheduled or Running, and
 * reads results paged by entity type. Every test gets a fresh folder, container context and
 * scanner, and the scanner is disposed before the folder is deleted.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan;
using Xunit;

namespace Ixdalin.Tests.IntrusionPanel
{
    /// <summary>
    /// The intrusion panel scan (018) through the scanner factory of P1's wiring (Wiring\CentralServer.xml), on
    /// panels of the panel library's stand-in (description files in INTRUSION_PANEL_STANDIN_DIR).
    /// </summary>
    public class IntrusionPanelScanTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "panels-" + Guid.NewGuid().ToString("N"));
        private readonly IIntrusionPanelScanner scanner;

        public IntrusionPanelScanTests()
        {
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("INTRUSION_PANEL_STANDIN_DIR", dir);
            // The file name carries the address and port that are scanned. The tests rely on the
            // Password line: a wrong password fails authentication, and port 7701, which has no
            // file, fails to connect.
            File.WriteAllLines(Path.Combine(dir, "127.0.0.1_7700.panel"), new[]
            {
                "Password=1234", "PanelType=B5512", "Keypads=9 2",
                "Area 1=Lobby", "Area 3=Store", "Point 1 1=Front door", "Point 1 2=Lobby motion", "Point 3 5=Store window",
                "Output 1=Siren", "Door 1=Main entrance"
            });
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup()
                .PushContext(new[] { "file:///" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "CentralServer.xml") });
            scanner = ServiceProvider.GetObject<IIntrusionPanelScannerFactory>("IntrusionPanelScannerFactory").Create();
        }

        public void Dispose()
        {
            scanner.Dispose();
            Directory.Delete(dir, true);
        }

        private ScanStateInfo Finish(Guid scanId)
        {
            // Polls at most 200 times at 50 ms intervals, about ten seconds, before throwing
            // TimeoutException. Any state other than Scheduled or Running counts as finished,
            // Failed included.
            for (int i = 0; i < 200; i++)
            {
                ScanStateInfo state = scanner.GetScanStates(new[] { scanId }).Single();
                if (state.ScanState != ScanState.Scheduled && state.ScanState != ScanState.Running)
                {
                    return state;
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException();
        }

        [Fact]
        public void ScanReturnsThePanelsAreasPointsAndKeypads()
        {
            Guid scanId = scanner.StartScan("127.0.0.1", 7700, "1234");
            Assert.Equal(ScanState.Succeeded, Finish(scanId).ScanState);

            var areas = scanner.GetScanResults(scanId, PanelEntityType.PanelArea, 0, 10).Cast<PanelArea>().ToArray();
            Assert.Equal(new[] { "1 Lobby", "3 Store" }, areas.Select(a => a.Number + " " + a.Name));
            var points = scanner.GetScanResults(scanId, PanelEntityType.PanelPoint, 0, 10).Cast<PanelPoint>().ToArray();
            Assert.Equal(new[] { "1 Front door", "2 Lobby motion", "5 Store window", "9 Keypad 1" }, points.Select(p => p.Number + " " + p.Name));
            // The third point, Store window, belongs to the second area, Store, so its ParentId
            // must be that area's Id.
            Assert.Equal(areas[1].Id, points[2].ParentId);
        }

        [Fact]
        public void PanelFailuresMapToScanErrors()
        {
            Assert.Equal(ScanError.AuthenticationError, Finish(scanner.StartScan("127.0.0.1", 7700, "wrong")).ErrorInfo.Error);
            ScanStateInfo absent = Finish(scanner.StartScan("127.0.0.1", 7701, "1234"));
            Assert.Equal(ScanState.Failed, absent.ScanState);
            Assert.Equal(ScanError.ConnectionError, absent.ErrorInfo.Error);
        }

        [Fact]
        public void ScanListKeepsTheTenLatest()
        {
            Guid first = scanner.StartScan("127.0.0.1", 7700, "1234");
            Finish(first);
            for (int i = 0; i < 10; i++)
            {
                // Each scan finishes before the next one starts, so eleven completed scans exist
                // and the list must have dropped the first.
                Finish(scanner.StartScan("127.0.0.1", 7700, "1234"));
            }

            Assert.Equal(10, scanner.GetScanStates(null).Length);
            // An evicted scan is neither listed nor readable, and reading its results reports
            // ResultsNotReady rather than a separate error.
            Assert.Empty(scanner.GetScanStates(new[] { first }));
            var e = Assert.Throws<IntrusionPanelScannerException>(() => scanner.GetScanResults(first, PanelEntityType.PanelArea, 0, 10));
            Assert.Equal(IntrusionPanelScannerErrorType.ResultsNotReady, e.ScannerErrorType);
        }
    }
}
