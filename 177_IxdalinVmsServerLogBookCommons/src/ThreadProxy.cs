/*
 * Wraps a Thread behind the IThread interface. One of the Initialize overloads must run first,
 * since every member except IsInitialized uses the thread field and fails with a
 * NullReferenceException while it is null. Calling Initialize again replaces the reference without
 * stopping or joining the earlier thread.
 */
using System.Threading;

namespace Ixdalin.Vms.Server.LogBook.Commons
{
    public class ThreadProxy : IThread
    {
        private Thread thread;


        public string Name
        {
            get
            {
                return thread.Name;
            }
            set
            {
                thread.Name = value;
            }
        }

        public bool IsBackground
        {
            get
            {
                return thread.IsBackground;
            }
            set
            {
                thread.IsBackground = value;
            }
        }

        public void Abort()
        {
            thread.Abort();
        }

        public void SetApartmentState(System.Threading.ApartmentState state)
        {
            thread.SetApartmentState(state);
        }

        /// <summary>
        /// Pair this overload with Start(object). The other overload is used with Start().
        /// </summary>
        public void Initialize(ParameterizedThreadStart threadProc)
        {
            thread = new System.Threading.Thread(threadProc);
        }

        public bool IsInitialized
        {
            // Reports only that Initialize has run, not that the thread was started.
            get { return thread != null; }
        }


        public void Start(object param)
        {
            thread.Start(param);
        }

        public void Initialize(ThreadStart threadProc)
        {
            thread = new System.Threading.Thread(threadProc);
        }

        public void Start()
        {
            thread.Start();
        }

        /// <summary>
        /// Returns true if the thread ended within the timeout, false if the wait timed out.
        /// </summary>
        public bool Join(int milliseconds)
        {
            return thread.Join(milliseconds);
        }

        public ThreadState ThreadState
        {
            get { return thread.ThreadState; }
        }

        public int Id
        {
            get
            {
                // Returns the managed thread id, not an operating-system thread id.
                return thread.ManagedThreadId;
            }
        }

        /// <summary>
        /// True while the thread is in the WaitSleepJoin state, including when it is combined with
        /// other flags such as Background.
        /// </summary>
        public bool IsBlocking()
        {
            return ((thread.ThreadState & ThreadState.WaitSleepJoin) != 0);
        }
    }
}
