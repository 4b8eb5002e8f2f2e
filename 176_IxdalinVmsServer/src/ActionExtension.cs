/*
 * Extension helpers that call an Action delegate taking zero to three arguments only when it is
 * non-null, so raising an event with no subscribers does nothing. Each overload reads the delegate
 * through Interlocked.CompareExchange with null as both values, which returns the current
 * reference without changing it.
 */
using System;
using System.Threading;

namespace Ixdalin.Vms.Server
{
    static class ActionExtension
    {
        internal static void Raise(this Action action)
        {
            Action handler = Interlocked.CompareExchange(ref action, null, null);
            handler?.Invoke();
        }

        internal static void Raise<T>(this Action<T> action, T arg1)
        {
            Action<T> handler = Interlocked.CompareExchange(ref action, null, null);
            handler?.Invoke(arg1);
        }

        internal static void Raise<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
        {
            Action<T1, T2> handler = Interlocked.CompareExchange(ref action, null, null);
            handler?.Invoke(arg1, arg2);
        }

        internal static void Raise<T1, T2, T3>(this Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
        {
            Action<T1, T2, T3> handler = Interlocked.CompareExchange(ref action, null, null);
            handler?.Invoke(arg1, arg2, arg3);
        }
    }
}
