/*
 * Reports commit progress for one broker's transaction. Validating a transaction records its
 * object count and starts a 200 ms timer. Each tick raises ObjectsCommited with an estimated
 * count, and the commit-finished callback reports the full count and detaches everything. Between
 * validation and commit, progress is estimated from elapsed ticks rather than counted.
 */
using System.Timers;

namespace ObjectRepository.Vms
{
    internal class ProgressMeterImp : ObjectCommitProgressMeter
    {
        #region private fields

        private readonly ObjectBroker broker;
        private int totalCount;
        /// <summary>
        /// Default value until the first validation replaces it, through ObjectsToCommit, with the
        /// transaction's object count.
        /// </summary>
        private uint totalSteps = 100; //arbitrary number...
        private uint eventSteps = 10; //arbitrary number... not really used

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so ObjectsCommited handlers
        /// run off the committing thread during ticks.
        /// </summary>
        private readonly Timer timer = new Timer(200);

        #endregion

        public ProgressMeterImp(ObjectBroker broker)
        {
            this.broker = broker;
            broker.Transaction.OnValidateTransaction += Transaction_OnValidateTransaction;
        }

        #region ObjectCommitProgressMeter Interface Members

        #region IObjectCommitProgressMeter Interface Members


        public ObjectBroker Broker
        {
            get { return broker; }
        }

        public uint ObjectsToCommit
        {
            get { return totalSteps; }
            set { totalSteps = value; }
        }

        public uint CommittedObjectsPerEvent
        {
            get { return eventSteps; }
            set { eventSteps = value; }
        }


        public event ObjectsCommittedHandler ObjectsCommited;

        /// <summary>
        /// Each tick counts another 100 objects as done. With 450 objects to commit, ticks report
        /// 100, 200, 300 and 400; the fifth tick (500 &gt; 450) cleans up without reporting, which
        /// leaves the final total to commit_finished.
        /// </summary>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            totalCount++;
            if (totalCount*100 > ObjectsToCommit)
            {
                CleanUp();
                return;
            }
            if (this.ObjectsCommited != null)
            {
                this.ObjectsCommited(totalCount*100);
            }
        }

        #endregion

        #endregion 

        /// <summary>
        /// Removes both event subscriptions and disposes the timer, so no further ticks are raised
        /// after this.
        /// </summary>
        private void CleanUp()
        {
            broker.Transaction.OnValidateTransaction -= Transaction_OnValidateTransaction;
            timer.Stop();
            timer.Elapsed -= timer_Elapsed;
            timer.Enabled = false;
            timer.Dispose();
        }

        private void Transaction_OnValidateTransaction(int transactionLevel, ObjectRepository.Types.ObjectId[] objectIds, ref bool cancel)
        {
            ObjectsToCommit = (uint) objectIds.Length;
            timer.Elapsed += timer_Elapsed;
            timer.Start();
            // Each validation adds an AfterCommit handler, which commit_finished removes again.
            broker.Transaction.AfterCommit += new TransactionMgr.AfterCommitDelegate(commit_finished);
        }

        private void commit_finished(int level)
        {
            broker.Transaction.AfterCommit -= new TransactionMgr.AfterCommitDelegate(commit_finished);
            if (this.ObjectsCommited != null)
            {
                this.ObjectsCommited((int)ObjectsToCommit);
            }
            CleanUp();
        }
    }
}
