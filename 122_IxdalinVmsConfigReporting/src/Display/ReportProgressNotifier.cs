namespace Ixdalin.Vms.Config.Reporting.Display
{
    using System;
    using System.Threading;

    /// <summary>
    /// This class is used to communicate the progress from the generate-document task thread
    /// to the UI.
    /// </summary>
    internal class ReportProgressNotifier : IReportProgressNotifier, IDisposable
    {
        // Disposing pattern notation: the disposed flag of the disposing pattern.
        private bool disposed;
        /// <summary>
        /// A single generator with fewer items than this reports -1, so the bar stays a marquee.
        /// With several generators, any positive count shows progress.
        /// </summary>
        private const int MinimumReportItemsCountForDisplayingProgress = 100;

        /// <summary>
        /// Waiting time between set ItemsInReportCount is called and until progress is calculated.
        /// </summary>
        public const int ReportItemsCountWaitingIntervalInMs = 1000;

        /// <summary>
        /// Volatile because the generating thread writes these fields while the UI timer reads
        /// them.
        /// </summary>
        private volatile int itemsInReportCount;
        private volatile int processedItemsInReportCount;
        private volatile bool readyToClose;
        private readonly CancellationTokenSource cancellationTokenSource;
        private volatile int currentReportNumber;
        private readonly int reportGeneratorsCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportProgressNotifier" /> class.
        /// </summary>
        /// <param name="reportName">Name of the report.</param>
        /// <param name="reportGeneratorsCount">The report generators count.</param>
        public ReportProgressNotifier(string reportName, int reportGeneratorsCount)
        {
            this.ReportName = reportName;
            this.reportGeneratorsCount = reportGeneratorsCount;
            this.cancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Gets the name of the report.
        /// </summary>
        /// <value>The name of the report.</value>
        public string ReportName { get; private set; }

        /// <summary>
        /// This method should be called when the progress pending should be finished. For example
        /// if the task which creates the document has finished execution.
        /// </summary>
        public void StopProgressPending()
        {
            // Never reset, so the form closes on its next poll after this call.
            this.readyToClose = true;
        }

        /// <summary>
        /// Call this method to get the progress value to display in the UI.
        /// </summary>
        /// <returns>
        /// The value which is between zero and one hundred. If -1 returned it means that 
        /// progress is not ready yet.
        /// </returns>
        public int GetProgressValue()
        {
            // A zero count returns -1, which also keeps the division below from running on zero.
            if ((this.itemsInReportCount > 0) &&
                ((this.itemsInReportCount >= MinimumReportItemsCountForDisplayingProgress) || (this.reportGeneratorsCount > 1)))
            {                
                // Float division, then truncated: 37 of 150 gives 24.67, shown as 24. A processed
                // count above the total gives more than 100.
                int progressValue = (int)(((float)this.processedItemsInReportCount / this.itemsInReportCount) * 100);

                if(this.reportGeneratorsCount > 1)
                {
                    // Normalize the value for example if there are two report generators, then the 
                    // first report generator must provide value between zero and one hundred. In order 
                    // to summarize the overall progress value, we need to get the progress value of the previous 
                    // generator take into account, so the first generator will produce zero and one hundred 
                    // and the second one will produce one hundred and two hundred which after we normalize the 
                    // value should return zero and one hundred again.
                    float oneOverGeneratorsCnt = 1f / this.reportGeneratorsCount;
                    // With 2 generators, currentReportNumber 2 and progressValue 40: (2 - 1) * 0.5 * 100
                    // + 0.5 * 40 = 70.
                    return (int)(((this.currentReportNumber - 1) * oneOverGeneratorsCnt * 100) + (oneOverGeneratorsCnt * progressValue));
                }

                return progressValue;
            }

            return -1;
        }

        /// <summary>
        /// Returns whether the longer processing should be terminated.
        /// </summary>
        /// <returns>
        /// True if the processing should be stopped and close requested. False otherwise.
        /// </returns>
        public bool IsReadyToClose()
        {
            return this.readyToClose;
        }

        public void RequestCancellation()
        {
            // Only signals the token. The form stays open until a generator calls
            // StopProgressPending.
            this.cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Sets the total items count to process in the report.
        /// </summary>
        /// <param name="totalItemsCount">The total items count.</param>
        public void SetTotalItemsCount(int totalItemsCount)
        {                        
            this.itemsInReportCount = totalItemsCount;
            // Each call counts as the start of the next generator, so the first call makes this 1;
            // call it once per generator. The processed count restarts at zero so the previous
            // generator's count is not carried over.
            this.currentReportNumber++;
            this.processedItemsInReportCount = 0;
        }

        /// <summary>
        /// This method is used to update the report monitor UI with the progress information.
        /// </summary>
        /// <param name="processedItemsCount">The count of the processed items so far.</param>
        public void ReportProgress(int processedItemsCount)
        {
            this.processedItemsInReportCount = processedItemsCount;
        }

        public CancellationToken CancellationToken
        {
            get
            {
                return this.cancellationTokenSource.Token;
            }
        }

        /// <summary>
        ///   The Dispose method frees the managed resources. 
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///   The virtual dispose method that allows
        ///   classes inherithed from this one to dispose their resources.
        /// </summary>
        /// <param name="disposing">
        /// True to free the managed resources, false
        ///   to free the unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                try
                {
                    // Dispose managed resources.
                    if (disposing)
                    {
                        if (this.cancellationTokenSource != null)
                        {
                            this.cancellationTokenSource.Dispose();
                        }
                    }
                }
                finally
                {
                    // Set in finally so the object is marked disposed even if disposing the token
                    // source throws, and a second call does nothing.
                    this.disposed = true;
                }
            }
        }
    }
}
