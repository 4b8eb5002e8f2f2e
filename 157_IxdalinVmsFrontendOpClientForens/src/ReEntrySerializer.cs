/*
 * Runs an action so that calls arriving during a run are not nested. Such calls only set a flag,
 * and one more full run follows when the current run finishes.
 */
using System;

namespace Ixdalin.Vms.Frontend.OpClient.ForensicSearch.ViewModels
{
    internal class ReEntrySerializer
    {
        private readonly Action methodToBeExecuted;

        private bool entered;

        private bool reentrantCallDetected;

        public ReEntrySerializer(Action methodToBeExecuted)
        {
            this.methodToBeExecuted = methodToBeExecuted;
        }

        public void Run()
        {
            if (!this.entered)
            {
                this.entered = true;
                this.reentrantCallDetected = false;

                this.methodToBeExecuted();

                this.entered = false;

                if (this.reentrantCallDetected)
                {
                    this.reentrantCallDetected = false;

                    // Any number of calls made during a run collapse into one rerun. For example,
                    // three nested calls set the flag once, which gives exactly one extra run.
                    this.Run();
                }
            }
            else
            {
                this.reentrantCallDetected = true;
            }
        }
    }
}
