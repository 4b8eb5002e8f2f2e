/*
 * Hands out numbers 1, 2, 3 from its own static counter, atomically, across threads.
 */
using System.Threading;

namespace Ixdalin.Vms.Shared.Communication.WcfClient
{
    internal static class WcfCallCounter
    {
        private static long counter;

        public static long Next => Interlocked.Increment(ref counter);
    }
}
