/*
 * Hands out numbers 1, 2, 3 from one static counter, atomically, across threads.
 */
using System.Threading;

namespace Ixdalin.Vms.Shared.Communication.WcfClient
{
    internal static class SessionCounter
    {
        private static long counter;

        public static long Next => Interlocked.Increment(ref counter);
    }
}
