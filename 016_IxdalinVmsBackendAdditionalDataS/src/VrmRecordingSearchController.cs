/*
 * Runs one recording search by splitting it into one task per recorder URI of each requested
 * camera recording. It schedules the tasks on the session's polling scheduler and combines their
 * events into the job's progress and final state. Outstanding tasks are guarded by syncTasks,
 * failure records by the failedCameras set, and the job by the base class's SyncJob. When the last
 * outstanding task ends, the job becomes Cancelled, or Error when every finished task failed, or
 * otherwise Completed with the ids of the failed cameras attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixdalin.Vms.Backend.Shared.AdapterWebInterface;
using Ixdalin.Vms.Shared.AdditionalData.Support;
using Ixdalin.Vms.Shared.AdditionalData.Support.AsyncPollingTasks;
using Ixdalin.Vms.Shared.AdditionalData.Support.SearchController;
using Ixdalin.Vms.Shared.WebServices.Contracts.AdditionalDataSearch;

namespace Ixdalin.Vms.Backend.AdditionalData.SearchAdapter
{
    internal class VrmRecordingSearchController : VrmSearchController<RecordingSearchParameter>
    {
        // --------------------------------------------------------------
        // Private fields:
        // --------------------------------------------------------------
        private readonly ArchiveDataReaderFactory archiveReaderFactory;

        /// <summary>
        /// Tasks created for the current job that have not yet finished. The list becoming empty is
        /// what marks a task as the last one.
        /// </summary>
        private readonly List<VsdkRecordingSearchTask> outstandingTasks = new List<VsdkRecordingSearchTask>();
        private readonly object syncTasks = new object();
        /// <summary>
        /// Written with Interlocked and read with an atomic exchange, because task events update
        /// and read it.
        /// </summary>
        private int numberOfFinishedTasks;
        /// <summary>
        /// The share of the total progress each task carries, equal to 1 divided by the task count.
        /// For example, 3 URIs on one camera plus 1 on another gives 4 tasks, each worth 0.25.
        /// </summary>
        private double totalProgressContributionOfATask;

        /// <summary>
        /// Distinct ids of cameras with at least one failed task. The set also serves as the lock
        /// for failedTasks.
        /// </summary>
        private readonly HashSet<Guid> failedCameras = new HashSet<Guid>();

        /// <summary>
        /// Tasks that failed, each counted once. Accessed under failedCameras.
        /// </summary>
        private readonly HashSet<VsdkRecordingSearchTask> failedTasks = new HashSet<VsdkRecordingSearchTask>();

        // --------------------------------------------------------------
        // Public:
        // --------------------------------------------------------------
        public VrmRecordingSearchController(string sessionId, IAsyncPollingTaskScheduler searchTaskScheduler, ArchiveDataReaderFactory archiveReaderFactory)
            : base(sessionId, searchTaskScheduler)
        {
            this.archiveReaderFactory = archiveReaderFactory;
        }

        // --------------------------------------------------------------
        // Overriden base members:
        // --------------------------------------------------------------
        public override Guid StartSearch(RecordingSearchParameter recordingSearchParameter)
        {
            if (recordingSearchParameter == null)
            {
                throw new ArgumentNullException("recordingSearchParameter");
            }

            // Reset for the new job before any of its tasks can finish and increment it.
            numberOfFinishedTasks = 0;

            lock (failedCameras)
            {
                failedCameras.Clear();
                failedTasks.Clear();
            }

            Guid result;

            // Creating the job, setting Start and scheduling the tasks all happen under SyncJob.
            // If no task could be scheduled, the job goes straight to Error, but its id is still
            // returned.
            lock (SyncJob)
            {
                CurrentSearchJob = new SearchJob<RecordingSearchParameter>(recordingSearchParameter, recordingSearchParameter.MaxSearchResultRowsPerCall);
                result = CurrentSearchJob.Id;

                SetSearchJobState(SearchState.Start);

                if (!InternalStartSearch(CurrentSearchJob))
                {
                    SetSearchJobState(SearchState.Error);
                }
            }

            return result;
        }

        /// <summary>
        /// Takes the current job under SyncJob, then clears the scheduler, disposes the tasks and
        /// cancels the job outside that lock. It returns false only when there is no current job.
        /// </summary>
        public override bool CancelSearch()
        {
            SearchJob<RecordingSearchParameter> currentSearchJob;

            lock (SyncJob)
            {
                if (CurrentSearchJob == null)
                {
                    return false;
                }

                currentSearchJob = CurrentSearchJob;
            }

            SearchTaskScheduler.ClearAnyTasks();
            DisposeAllOutstandingTasks();

            currentSearchJob.Cancel();

            return true;
        }

        // --------------------------------------------------------------
        // Private:
        // --------------------------------------------------------------
        private void DisposeAllOutstandingTasks()
        {
            List<VsdkRecordingSearchTask> tasks;

            // Make a copy to avoid foreach-loop on synchronized collection.
            lock (syncTasks)
            {
                // The list is emptied before disposal, so disposed tasks no longer count as
                // outstanding.
                tasks = new List<VsdkRecordingSearchTask>(outstandingTasks);
                outstandingTasks.Clear();
            }

            foreach (VsdkRecordingSearchTask task in tasks)
            {
                task.Dispose();
            }
        }

        /// <summary>
        /// Callbacks are registered for each task before any task is scheduled, so no task event
        /// arrives unobserved. Parameters that passed the service's validation have at least one
        /// URI per recording, which keeps the task count at one or more.
        /// </summary>
        private bool InternalStartSearch(SearchJob<RecordingSearchParameter> searchJob)
        {
            // Create tasks

            totalProgressContributionOfATask = (double)1 / (CalcTotalTaskCount(searchJob));

            foreach (RecordingInfo recordingInfo in searchJob.SearchParameter.RecordingInfos)
            {
                foreach (var recorderConnectionUri in recordingInfo.RecorderConnectionUri)
                {
                    var vsdkSearchTask = new VsdkRecordingSearchTask(searchJob, recordingInfo, archiveReaderFactory, recorderConnectionUri);
                    lock (syncTasks)
                    {
                        outstandingTasks.Add(vsdkSearchTask);
                    }

                    RegisterTaskCallbacks(vsdkSearchTask);
                }
            }

            return StartAllTasks();
        }

        /// <summary>
        /// Returns false when there are no tasks. If any scheduling fails, it clears the scheduler
        /// and disposes every task, so no partially started job keeps running. The caller then sets
        /// Error.
        /// </summary>
        private bool StartAllTasks()
        {
            lock (syncTasks)
            {
                if (outstandingTasks.Count == 0)
                {
                    return false;
                }

                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("VrmRecordingSearchController | created {0} active VSDK recording search tasks!", outstandingTasks.Count);
                }

                foreach (VsdkRecordingSearchTask searchTask in outstandingTasks)
                {
                    if (!SearchTaskScheduler.ScheduleTask(searchTask))
                    {
                        // The method returns right after, so the list being enumerated is not read
                        // again once it is cleared. The same thread re-enters the syncTasks lock
                        // held here.
                        SearchTaskScheduler.ClearAnyTasks();
                        DisposeAllOutstandingTasks();

                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Sums the URI counts of all recordings. For example, recordings with 2 and 3 URIs give 5
        /// tasks.
        /// </summary>
        private static int CalcTotalTaskCount(SearchJob<RecordingSearchParameter> searchJob)
        {
            int result = 0;

            foreach (RecordingInfo recordingInfo in searchJob.SearchParameter.RecordingInfos)
            {
                result += recordingInfo.RecorderConnectionUri.Length;
            }

            return result;
        }

        /// <summary>
        /// Runs in this order: unregister callbacks, record any failure, count the task as
        /// finished, remove it, dispose it, then settle the job state if it was the last one. For
        /// example, with 3 finished tasks, 3 failed gives Error, while 2 failed gives Completed
        /// with those cameras reported.
        /// </summary>
        private void SetTaskFinished(VsdkRecordingSearchTask searchTask, bool hasBeenCancelled)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("VrmRecordingSearchController | VSDK recording search tasks finished, hasBeenCancelled = {0}!", hasBeenCancelled);
            }

            // Deregister callbacks.

            UnregisterTaskCallbacks(searchTask);

            lock (failedCameras)
            {
                // Add the camera to failed cameras if the task encountered error
                if (searchTask.EncounteredErrors && !failedCameras.Contains(searchTask.CameraId))
                {
                    failedCameras.Add(searchTask.CameraId);
                }

                if (searchTask.EncounteredErrors)
                {
                    failedTasks.Add(searchTask);
                }
            }


            // Incremented before the removal, so the last task compares against a count that
            // includes itself.
            Interlocked.Increment(ref numberOfFinishedTasks);

            bool wasLastTask = RemoveFromOutstandingTasks(searchTask);

            // Dispose a task regardless whether it finished normally or with an error.

            searchTask.Dispose();


            // Update search job state.

            if (wasLastTask)
            {
                // A cancelled last task ends the job as Cancelled, and the failed cameras are not
                // attached.
                if (hasBeenCancelled)
                {
                    SetSearchJobState(SearchState.Cancelled);
                }
                else
                {
                    int failedTaskCount = 0;
                    lock (failedCameras)
                    {
                        failedTaskCount = failedTasks.Count;
                        if (failedCameras.Count > 0)
                        {
                            CurrentSearchJob.AddSearchFailures(failedCameras.ToArray());
                        }
                    }

                    // Error only when every finished task failed. This compares failed tasks with
                    // finished tasks.
                    SetSearchJobState((failedTaskCount == numberOfFinishedTasks) ? SearchState.Error : SearchState.Completed);
                }
            }
        }

        /// <summary>
        /// True when this removal leaves the list empty. This is also true when the task had
        /// already been removed, for example by DisposeAllOutstandingTasks, and the list is empty.
        /// </summary>
        private bool RemoveFromOutstandingTasks(VsdkRecordingSearchTask searchTask)
        {
            lock (syncTasks)
            {
                outstandingTasks.Remove(searchTask);
                return (outstandingTasks.Count == 0);
            }
        }

        private void RegisterTaskCallbacks(VsdkRecordingSearchTask searchTask)
        {
            searchTask.TaskError += OnTaskError;
            searchTask.TaskFinished += OnTaskFinished;
            searchTask.TaskProgress += OnTaskProgress;
        }

        private void UnregisterTaskCallbacks(VsdkRecordingSearchTask searchTask)
        {
            searchTask.TaskError -= OnTaskError;
            searchTask.TaskFinished -= OnTaskFinished;
            searchTask.TaskProgress -= OnTaskProgress;
        }

        private void OnTaskFinished(object sender, TaskFinishedEventArgs eventArgs)
        {
            SetTaskFinished((VsdkRecordingSearchTask)sender, eventArgs.HasBeenCanceled);
        }

        private void OnTaskError(object sender, EventArgs eventArgs)
        {
            // An error event records the failure whatever EncounteredErrors says, then finishes
            // the task as not cancelled.
            VsdkRecordingSearchTask searchTask = (VsdkRecordingSearchTask)sender;
            Guid cameraId = searchTask.CameraId;

            lock (failedCameras)
            {
                if (!failedCameras.Contains(cameraId))
                {
                    failedCameras.Add(cameraId);
                }

                failedTasks.Add(searchTask);
            }
            SetTaskFinished((VsdkRecordingSearchTask)sender, false);
        }

        private void OnTaskProgress(object sender, TaskProgressEventArgs eventArgs)
        {
            // Comparing 0 with 0 changes nothing, so this is an atomic read of the current count.
            int fTasksFinished = Interlocked.CompareExchange(ref numberOfFinishedTasks, 0, 0);
            // Finished tasks count in full, and the reporting task adds its own fraction. For
            // example, with 4 tasks, 1 finished and the current task at 0.5: 0.25 + 0.125 = 0.375.
            double fSearchProgress = fTasksFinished * totalProgressContributionOfATask + eventArgs.Progress * totalProgressContributionOfATask;

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("VrmRecordingSearchController | total search progress = {0} (current task progress = {1}, contributes max. = {2}, finished tasks = {3})", fSearchProgress, eventArgs.Progress, totalProgressContributionOfATask, fTasksFinished);
            }

            // The job is read once into a local, so the null check and the assignment act on the
            // same job.
            SearchJob<RecordingSearchParameter> sj = CurrentSearchJob;
            if (sj != null)
            {
                // never let the user see 100%. We have to make sure the search is complete on our side first.
                sj.Progress = Math.Min(0.99, fSearchProgress);
            }
        }
    }
}
