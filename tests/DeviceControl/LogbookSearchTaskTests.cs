/*
 * Runs the central server's logbook search task through the AsyncPollingTaskScheduler, against an
 * Answering proxy for the logbook search that reports scripted states one poll after another. The
 * task and search interface types are loaded by name and read through reflection. Run schedules
 * the task, waits for it to finish or fail, and returns it. One calls list records both the search
 * methods invoked and the end event, so each test can assert the exact order of polls and result
 * reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixdalin.Vms.Shared.AdditionalData.Support.AsyncPollingTasks;
using Ixdalin.Vms.Shared.AdditionalData.Support.SearchController;
using Ixdalin.Vms.Shared.WebServices.Contracts.AdditionalDataSearch;
using Ixdalin.Vms.Shared.WebServices.Contracts.LogbookSearch;
using Xunit;
using LogbookSearchState = Ixdalin.Vms.Shared.WebServices.Contracts.LogbookSearch.SearchState;
using SearchParameter = Ixdalin.Vms.Shared.WebServices.Contracts.AdditionalDataSearch.SearchParameter;
using SearchResult = Ixdalin.Vms.Shared.WebServices.Contracts.LogbookSearch.SearchResult;
using SearchResultRow = Ixdalin.Vms.Shared.WebServices.Contracts.LogbookSearch.SearchResultRow;
using SearchState = Ixdalin.Vms.Shared.WebServices.Contracts.AdditionalDataSearch.SearchState;

namespace Ixdalin.Tests.DeviceControl
{
    /// <summary>
    /// The additional-data search's logbook task (019), started by the support's scheduler, on a
    /// logbook search that reports the given states one poll after another.
    /// </summary>
    public class LogbookSearchTaskTests
    {
        /// <summary>
        /// The true argument makes a missing type throw while the static fields initialise, so
        /// every test fails at once.
        /// </summary>
        private static readonly Type TaskType = Type.GetType("Ixdalin.Vms.Backend.CentralServer.WcfServices.AdditionalDataSearchService.SearchTasks.LogbookSearchTask, Ixdalin.Vms.Backend.CentralServer.WcfServices.AdditionalDataSearchService", true);
        private static readonly Type SearchType = TaskType.Assembly.GetType("Ixdalin.Vms.Backend.CentralServer.WcfServices.AdditionalDataSearchService.SearchClients.ILogbookSearch", true);

        /// <summary>
        /// Only the selected camera is requested. Results that involve only the other camera have
        /// to be dropped.
        /// </summary>
        private readonly Guid selected = Guid.NewGuid(), other = Guid.NewGuid();
        private readonly DateTime oldest = new DateTime(2026, 2, 1, 0, 0, 0, DateTimeKind.Utc);
        private readonly List<string> calls = new List<string>();

        private AsyncPollingTask Run(SearchJob<SearchParameter> job, params LogbookSearchState[] states)
        {
            // The scripted states are consumed one per GetSearchState call.
            var queue = new Queue<LogbookSearchState>(states);
            var answers = new Dictionary<string, Func<object[], object>>
            {
                ["IsSearchEnabled"] = a => true,
                ["StartSearch"] = a => true,
                ["GetSearchState"] = a => queue.Count > 1 ? queue.Dequeue() : queue.Peek(),
                ["GetSearchResult"] = a => new SearchResult
                {
                    OldestEventTimeUtc = oldest,
                    SearchResultList = new[]
                    {
                        new SearchResultRow { EventTimeUtc = oldest.AddHours(1), CamerasTriggeredGuids = new[] { other, selected } },
                        new SearchResultRow { EventTimeUtc = oldest.AddHours(2), CamerasTriggeredGuids = new[] { other } },
                    }
                },
            };
            var search = new Answering(SearchType, answers, calls);
            // The task is built through its constructor from the job and the proxy.
            var task = (AsyncPollingTask)Activator.CreateInstance(TaskType, job, search.GetTransparentProxy());
            var ended = new ManualResetEventSlim();
            // Both end handlers append to the calls list before signalling, so the end event is
            // the last recorded entry.
            task.TaskFinished += (s, e) => { calls.Add("finished"); ended.Set(); };
            task.TaskError += (s, e) => { calls.Add("error"); ended.Set(); };
            // The scheduler has to accept the task; otherwise the wait below would simply time
            // out.
            Assert.True(new AsyncPollingTaskScheduler(10).ScheduleTask(task));
            // A 20-second limit keeps a stuck task from blocking the test run forever.
            Assert.True(ended.Wait(TimeSpan.FromSeconds(20)));
            return task;
        }

        [Fact]
        public void TheTaskPollsUntilTheSearchFinishesAndKeepsTheEntriesOfTheSelectedCameras()
        {
            var job = new SearchJob<SearchParameter>(new SearchParameter { Cameras = new[] { selected } }, 100);

            AsyncPollingTask task = Run(job, LogbookSearchState.InProgress, LogbookSearchState.Finished);

            // Only the first row yields an entry, for the selected camera at its event time. The
            // second row is dropped because the selected camera is not in it.
            var entries = ((IEnumerable)TaskType.GetProperty("SearchResults").GetValue(task)).Cast<object>().ToList();
            var entry = Assert.Single(entries);
            Assert.Equal(selected, entry.GetType().GetProperty("CameraId").GetValue(entry));
            Assert.Equal(oldest.AddHours(1), entry.GetType().GetProperty("EventDateTimeUtc").GetValue(entry));
            // The task's start time is expected to equal the result's OldestEventTimeUtc.
            Assert.Equal(oldest, TaskType.GetProperty("LogbookStartTimeUtc").GetValue(task));
            // The job is expected to still report InProgress after the task has finished.
            Assert.Equal(SearchState.InProgress, job.State);
            // Two polls show that the task keeps polling until Finished before reading results
            // once.
            Assert.Equal(new[] { "IsSearchEnabled", "StartSearch", "GetSearchState", "GetSearchState", "GetSearchResult", "finished" }, calls);
        }

        [Fact]
        public void AnErrorStateEndsTheTaskWithAnErrorWithoutReadingResults()
        {
            var job = new SearchJob<SearchParameter>(new SearchParameter { Cameras = new[] { selected } }, 100);

            AsyncPollingTask task = Run(job, LogbookSearchState.BadQuery);

            // The BadQuery state is expected to end the task with an error after a single poll,
            // without any GetSearchResult call.
            Assert.Equal(new[] { "IsSearchEnabled", "StartSearch", "GetSearchState", "error" }, calls);
            // With no result read, the start time is expected to stay DateTime.MaxValue.
            Assert.Equal(DateTime.MaxValue, TaskType.GetProperty("LogbookStartTimeUtc").GetValue(task));
        }
    }
}
