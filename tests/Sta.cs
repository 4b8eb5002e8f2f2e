using System;
using System.Threading;
using Xunit;

namespace Ixdalin.Tests
{
    /// <summary>Runs a test's body on a single-threaded apartment thread, as the clients' GUI threads are, and fails with what it threw.</summary>
    internal static class Sta
    {
        public static void Run(Action test)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try { test(); }
                catch (Exception e) { failure = e; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            Assert.Null(failure);
        }
    }
}
