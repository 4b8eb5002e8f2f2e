using System;
using System.Collections;
using System.Collections.Generic;
using log4net;
using System.Threading;

namespace ObjectRepository.Storage
{
	#region ElementDownloadThread
	/// <summary>
	/// This class is used to download elements in background using some job instances.
	/// </summary>
    internal class ElementDownloadThread
    {
		private static readonly ILog Logger = LogManager.GetLogger(typeof(ElementDownloadThread));

		#region singleton

		/// <summary>
		/// Created on the first access to Instance, which also starts the thread.
		/// </summary>
		private static ElementDownloadThread instance = null;

		#endregion singleton

		private readonly Thread thread;

		private readonly Queue<Job> queue = new Queue<Job>();
		/// <summary>
		/// Auto-reset: one Set releases one wait. Dequeue re-checks the queue under the lock after
		/// every wake-up, so jobs that arrive before the thread waits are still found.
		/// </summary>
		private readonly AutoResetEvent jobAvailableEvent = new AutoResetEvent(false);

		/// <summary>
		/// Interface of a job used in the ElementDownloadThread thread.
		/// To implement a new class of download job, users derives this class 
		/// and implement <c>Perform</c> method to process the job.
		/// </summary>
		public abstract class Job
		{
			/// <summary>
			/// Manual reset: once set, it stays signaled, so every current and later
			/// WaitUntilFinished returns.
			/// </summary>
			private readonly ManualResetEvent finishedEvent = new ManualResetEvent(false);

			private Exception jobException = null;
			/// <summary>
			/// Obtains the job's exception
			/// </summary>
			internal Exception JobException
			{
				get
				{
					return jobException;
				}
				set
				{
					jobException = value;
				}
			}

			/// <summary>
			/// Perform a job activity.
			/// </summary>
			public abstract void Perform();

			/// <summary>
			/// Notifes me that the job is finished.
			/// This method is called by ElementDownloadThread.
			/// </summary>
			internal void Finished()
	        {
		        this.finishedEvent.Set();
	        }

			/// <summary>
			/// Blocks the calling thread until the download job is finished.
			/// </summary>
	        public void WaitUntilFinished()
	        {
			    this.finishedEvent.WaitOne();

				// Throws an exception when it occured in the download job.
				if (jobException != null)
				{
					throw new RepositoryException("download job finished with exception", jobException);
				}
	        }
		}

		private ElementDownloadThread()
		{
			this.thread = new Thread(Run);
			this.thread.Name = "OR.ElementDownload";
			// A background thread does not keep the process alive.
			this.thread.IsBackground = true;
			this.thread.Start();
		}

		/// <summary>
		/// The background thread running indefinately to perform download jobs.
		/// </summary>
		private void Run()
		{
			while (true)
			{
				Job job = Dequeue();

				try
				{
					// Finished is signaled only after Perform returns. On failure, JobException is
					// stored before Finished, so the waiter sees the exception.
					job.Perform();
					job.Finished();
				}
				catch (Exception ex)
				{
					Logger.ErrorFormat("Could not finish download thread: {0}\n{1}", ex, ex.StackTrace);
					job.JobException = ex;
					job.Finished();
					// The thread keeps running after a failing job; jobs still queued or enqueued
					// later are performed by it.
					continue;
				}
			}
		}

	    /// <summary>
	    /// Enqueues a download job. It will be dequeued
	    /// in a FIFO manner to be performed.
	    /// </summary>
	    /// <param name="job">Download job you want to queue.</param>
	    public void Enqueue(Job job)
		{
			lock (this.queue)
			{
				this.queue.Enqueue(job);
			}

			// Set is called after the lock is released; a woken waiter reads the queue again under
			// the lock.
			jobAvailableEvent.Set();
		}

	    /// <summary>
		/// Dequeue the queue to obtain first comming job.
	    /// If no any job is in the queue, current thread is blocked until
	    /// jobs become available for our retrieval.
	    /// </summary>
	    /// <returns>Retreived job object from the queue.</returns>
		private Job Dequeue()
		{
			Job job;

			for (;;)
			{
				lock(this.queue)
				{
					if (this.queue.Count > 0)
					{
						job = this.queue.Dequeue();
						break;
					}
				}

				// The wait happens only after the queue was seen empty. If an Enqueue set the
				// event in between, WaitOne returns at once.
				jobAvailableEvent.WaitOne();
			}

			return job;
		}

		/// <summary>
		/// Obtains a singleton instance for this thread.
		/// </summary>
		public static ElementDownloadThread Instance
		{
			get
			{
				if (instance == null)
					instance = new ElementDownloadThread();
				return instance;
			}
		}
	}
	#endregion
}
