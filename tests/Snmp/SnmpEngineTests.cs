/*
 * Checks that SNMP set and get requests do not leave native memory behind. Glibc's mallinfo2 is
 * read before and after many calls of each kind, and the average growth in bytes in use must stay
 * below 64 per call.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using Ixdalin.Vms.Snmp.SnmpEngine;
using Xunit;
using Engine = Ixdalin.Vms.Snmp.SnmpEngine.SnmpEngine;

namespace Ixdalin.Tests.Snmp
{
    [CollectionDefinition("SnmpEngine", DisableParallelization = true)]
    public class SnmpEngineCollection
    {
    }

    /// <summary>
    /// Sets and get requests through the WinSNMP stand-in (stubs/wsnmp32) to 127.0.0.1; the native heap is read
    /// from the C library, so no other test may run meanwhile.
    /// </summary>
    [Collection("SnmpEngine")]
    public class SnmpEngineTests
    {
        /// <summary>
        /// The layout must match glibc's mallinfo2 result: ten size_t fields in this order, and
        /// UIntPtr has the platform's size_t width.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MallInfo2
        {
            public UIntPtr arena, ordblks, smblks, hblks, hblkhd, usmblks, fsmblks, uordblks, fordblks, keepcost;
        }

        [DllImport("libc.so.6")]
        private static extern MallInfo2 mallinfo2();

        private class Poller : Engine
        {
            /// <summary>
            /// Targets the loopback address, so the requests go to the local machine.
            /// </summary>
            public Poller() : base("private", IPAddress.Loopback)
            {
            }

            /// <summary>
            /// Exposes the engine's protected get request so it can be measured like the public
            /// setters.
            /// </summary>
            public void Get(string oid) => SendGetRequest(oid, false);
        }

        /// <summary>
        /// The first call runs outside the measurement, so one-time allocations are not counted.
        /// uordblks is the number of heap bytes in use. The difference over 2000 calls is divided
        /// with integer division: for example, 100000 bytes of growth gives 50 per call.
        /// </summary>
        private static long NativeHeapGrowthPerCall(Action call)
        {
            const int calls = 2000;
            call();
            long before = (long)mallinfo2().uordblks.ToUInt64();
            for (int i = 0; i < calls; i++)
            {
                call();
            }
            return ((long)mallinfo2().uordblks.ToUInt64() - before) / calls;
        }

        [Fact]
        public void SetsAndGetRequestsFreeTheirEntitiesPduAndContext()
        {
            using (var engine = new Poller())
            {
                engine.Start();

                // The upper bound 63 means less than 64 bytes of average growth per call. The
                // lower bound long.MinValue lets a shrinking heap pass.
                Assert.InRange(NativeHeapGrowthPerCall(() => engine.SetUInt32("1.3.6.1.2.1.1.7.0", 5)), long.MinValue, 63L);
                Assert.InRange(NativeHeapGrowthPerCall(() => engine.SetString("1.3.6.1.2.1.1.5.0", "name")), long.MinValue, 63L);
                Assert.InRange(NativeHeapGrowthPerCall(() => engine.Get("1.3.6.1.2.1.1.1.0")), long.MinValue, 63L);
                Assert.InRange(NativeHeapGrowthPerCall(() => engine.SetBytes("1.3.6.1.2.1.1.5.0", new byte[] { 1, 2, 3 })), long.MinValue, 63L);
                Assert.InRange(NativeHeapGrowthPerCall(() => engine.SetOID("1.3.6.1.2.1.1.2.0", "1.3.6.1.4.1.9")), long.MinValue, 63L);
            }
        }
    }
}
