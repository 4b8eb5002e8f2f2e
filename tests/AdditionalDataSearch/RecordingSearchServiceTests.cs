/*
 * Runs the recording search adapter end to end and returns its outcome as one string that each
 * test compares. Search writes a WCF configuration for the given address and creates an
 * application domain that uses it. RecordingSearchRun.Run executes inside that domain: it records
 * one additional-data item on a StandInDevices recorder, starts the module wired as
 * RecordingSearchWebService and searches over net.tcp. Run then polls GetSearchResult until the
 * search leaves Start and InProgress, and stops the module again. Only the final state and the
 * collected rows cross back, packed into that string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using Ixdalin.IoCServiceProvider;
using Ixdalin.VideoSDK.Device;
using Ixdalin.VideoSDK.GCALib;
using Ixdalin.VideoSDK.MediaDatabase;
using Ixdalin.Vms.Backend.Shared.AdapterWebInterface;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.WebServices.Contracts.AdditionalDataSearch;
using Xunit;
using SearchResult = Ixdalin.Vms.Shared.WebServices.Contracts.AdditionalDataSearch.SearchResult;

namespace Ixdalin.Tests.AdditionalDataSearch
{
    /// <summary>
    /// Derives from MarshalByRefObject, so CreateInstanceAndUnwrap in Search yields a proxy and Run
    /// executes inside the new domain, where that domain's configuration file applies; the returned
    /// string comes back by value.
    /// </summary>
    public class RecordingSearchRun : MarshalByRefObject
    {
        /// <summary>
        /// Records one additional-data item on a stand-in recorder, starts the search adapter from P1's wiring
        /// (RecordingSearchWebService) and searches the camera's recording through its WCF service, on the given
        /// recorder connections (by default the stand-in recorder's).
        /// </summary>
        public string Run(string address, string[] recorderUris = null)
        {
            var recorder = StandInDevices.Add(new Ixdalin.VideoSDK.Device.DeviceInfo { IPAddress = "127.0.0.1", Name = "VRM" });
            recorder.MediaDatabase.Tracks.Add(new Track { TrackID = 1, Name = "Camera 1", SourceURL = "rcpp://127.0.0.2", SourceID = 1 });
            // Tied to the track by TrackID 1 and stamped ten minutes ago, which lies inside the
            // one-hour search interval. The first test expects this JSON back as EventName "Plate"
            // with the attribute Data1=AB-123.
            recorder.MediaDatabase.Results.Add(new Ixdalin.VideoSDK.MediaDatabase.SearchResult
            {
                TrackID = 1,
                StartTime = new Time64(DateTime.UtcNow.AddMinutes(-10)),
                Data = Encoding.UTF8.GetBytes("{\"EventName\":\"Plate\",\"Fields\":{\"Data1\":\"AB-123\"}}"),
            });

            // The wiring must be pushed before GetObject, because the module is resolved by its id
            // from CentralServer.xml in the test's output directory.
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup()
                .PushContext(new[] { "file:///" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "CentralServer.xml") });
            var module = ServiceProvider.GetObject<IStartAware>("RecordingSearchWebService");
            module.StartModule(StartContext.Startup);
            // SecurityMode.None matches the "Local" binding that Search writes into this domain's
            // configuration; the address is the same string that configured the service endpoint.
            var factory = new ChannelFactory<IAdditionalDataRecordingSearchService>(new NetTcpBinding(SecurityMode.None), address);
            try
            {
                var client = factory.CreateChannel();
                client.StartSearch(new RecordingSearchParameter
                {
                    MaxSearchResultRowsPerCall = 10,
                    RecordingInfos = new[]
                    {
                        new RecordingInfo
                        {
                            // recorderUris replaces the default recorder list when given; the
                            // error test passes two hosts that have no recorder behind them.
                            Camera = Guid.NewGuid(), CameraNetworkAddress = "127.0.0.2", CameraNumber = 1,
                            RecorderConnectionUri = recorderUris ?? new[] { "rcpp://127.0.0.1" },
                            TimeIntervalsUtc = new[] { new SearchInterval { StartTimeUtc = DateTime.UtcNow.AddHours(-1), EndTimeUtc = DateTime.UtcNow } },
                        },
                    },
                });
                // Rows are gathered from every poll, not only the last, so results handed out
                // across several GetSearchResult calls all count. A null SearchResultList counts
                // as no rows.
                var rows = new List<SearchResultRow>();
                SearchResult result;
                do
                {
                    // The loop always waits once before each poll, including the first.
                    Thread.Sleep(200);
                    result = client.GetSearchResult();
                    rows.AddRange(result.SearchResultList ?? new SearchResultRow[0]);
                }
                while (result.SearchState == SearchState.Start || result.SearchState == SearchState.InProgress);

                ((ICommunicationObject)client).Close();
                // Rows are joined with ","; within a row the attributes are joined with ";". For
                // example, one row gives "Completed Plate:Data1=AB-123", and a search with no rows
                // gives "Error " with a trailing space, because joining an empty list yields "".
                return result.SearchState + " " + string.Join(",", rows.Select(r => r.Record.EventName + ":" +
                    string.Join(";", r.Record.AdditionalData.Select(a => a.AttributeId + "=" + a.AttributeValue))));
            }
            finally
            {
                // Runs even when StartSearch or a poll throws, so the module is always stopped.
                // Abort tears the factory down without waiting for a graceful close.
                factory.Abort();
                module.StopModule(StartContext.Destruct);
            }
        }
    }

    public class RecordingSearchServiceTests
    {
        [Fact]
        public void TheWiredSearchAdapterFindsTheAdditionalDataRecordedOnACamerasRecorder()
        {
            // Uses its own port, so this endpoint and the one in the error test are separate
            // addresses.
            Assert.Equal("Completed Plate:Data1=AB-123", Search("net.tcp://127.0.0.1:31452/AdditionalDataRecordingSearchService"));
        }

        [Fact]
        public void ASearchWhoseCameraCannotBeReachedOnAnyOfItsRecordersEndsInError()
        {
            // Two recorders of one camera, neither of them answering: both search tasks fail.
            Assert.Equal("Error ", Search("net.tcp://127.0.0.1:31453/AdditionalDataRecordingSearchService", new[] { "rcpp://127.0.0.3", "rcpp://127.0.0.4" }));
        }

        /// <summary>
        /// Runs <see cref="RecordingSearchRun.Run"/> in an application domain whose configuration hosts the search service
        /// at the given address.
        /// </summary>
        private static string Search(string address, string[] recorderUris = null)
        {
            // A fresh GUID in the file name keeps concurrent runs from overwriting each other's
            // configuration.
            string config = Path.Combine(Path.GetTempPath(), "h24-search-" + Guid.NewGuid().ToString("N") + ".config");
            // The service name and contract must be the full type names of the service and its
            // contract, or WCF would not match this endpoint to the hosted service; the address is
            // inserted verbatim.
            File.WriteAllText(config, "<configuration><system.serviceModel><bindings><netTcpBinding><binding name=\"Local\"><security mode=\"None\" /></binding></netTcpBinding></bindings><behaviors><serviceBehaviors><behavior name=\"Local\" /></serviceBehaviors></behaviors><services>"
                + "<service name=\"Ixdalin.Vms.Backend.AdditionalData.SearchAdapter.RecordingSearchService\" behaviorConfiguration=\"Local\"><endpoint address=\"" + address
                + "\" binding=\"netTcpBinding\" bindingConfiguration=\"Local\" contract=\"Ixdalin.Vms.Backend.Shared.AdapterWebInterface.IAdditionalDataRecordingSearchService\" />"
                + "</service></services></system.serviceModel></configuration>");
            // Copies the current domain's setup, so the base directory (and with it the Wiring
            // folder) stays the same; only the configuration file changes.
            var setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ConfigurationFile = config;
            var domain = AppDomain.CreateDomain("P1-AdditionalDataSearch", null, setup);
            try
            {
                // Loads the test assembly into the new domain by its full name and creates
                // RecordingSearchRun there.
                var run = (RecordingSearchRun)domain.CreateInstanceAndUnwrap(typeof(RecordingSearchRun).Assembly.FullName, typeof(RecordingSearchRun).FullName);
                return run.Run(address, recorderUris);
            }
            finally
            {
                // The domain is unloaded before the file is deleted, so nothing in it still reads
                // the configuration.
                AppDomain.Unload(domain);
                File.Delete(config);
            }
        }
    }
}
