using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// Detects that code guarded for an owner is entered again while it still runs, e.g. an event
    /// raised by the handler of the same event:
    /// <code>using (var guard = new ReentryGuard(this)) { if (guard.IsActive) return; ... }</code>
    /// </summary>
    public sealed class ReentryGuard : IDisposable
    {
        private static readonly HashSet<object> ActiveOwners = new HashSet<object>(ReferenceComparer.Instance);

        private readonly object owner;
        private bool disposed;

        public ReentryGuard(object owner)
        {
            this.owner = owner;
            lock (ActiveOwners)
            {
                IsActive = !ActiveOwners.Add(owner);
            }
        }

        /// <summary>
        /// True if a guard for the same owner was already active when this one was created; the guarded
        /// code is then being reentered.
        /// </summary>
        public bool IsActive { get; }

        /// <summary>
        /// Ends the guarded section. Only the outermost guard of an owner releases it.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
            if (!IsActive)
            {
                lock (ActiveOwners)
                {
                    ActiveOwners.Remove(owner);
                }
            }
        }

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
