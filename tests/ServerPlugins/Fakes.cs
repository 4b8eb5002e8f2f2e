/*
 * Shared fakes for the server plug-in tests. Sessions stands in for session observation, session
 * context access and authentication: a test sets Current to the acting security context and calls
 * Shutdown to raise the session-end event. TestAlarm and TestEvent are minimal alarm and event
 * objects with fresh ids, and Internal builds a type from an assembly by name, including through
 * non-public constructors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Packages.EventsAndAlarms;

namespace Ixdalin.Tests.ServerPlugins
{
    internal sealed class Sessions : ISessionObserver, ISessionContextAccessor, IAuthenticationProvider
    {
        /// <summary>
        /// The security context services see as current; null stands for no session and gives a
        /// null session context.
        /// </summary>
        public object Current;

        /// <summary>
        /// Never raised, since the class has no code that invokes it.
        /// </summary>
        public event EventHandler<SessionObserverEventArgs> SessionCreated;

        public event EventHandler<SessionObserverEventArgs> SessionShutdown;

        public void Shutdown(object securityContext)
        {
            SessionShutdown?.Invoke(this, new SessionObserverEventArgs(securityContext));
        }

        public Hashtable GetSessionContext()
        {
            // Wraps Current under the SecurityContext key, or returns null when no context is set.
            return Current == null ? null : new Hashtable { { "SecurityContext", Current } };
        }

        public object GetSecurityContext()
        {
            return Current;
        }

        public Hashtable GetAuthenticationContext(object securityContext)
        {
            return null;
        }
    }

    internal sealed class TestAlarm : IAlarm
    {
        public Guid Id { get; } = Guid.NewGuid();

        /// <summary>
        /// New alarms start as Active, the same state an ended session hands accepted alarms back
        /// to.
        /// </summary>
        public AlarmState State { get; set; } = AlarmState.Active;

        public IAlarmSettingItem AlarmSettingItem => null;

        public string DisplayName => "alarm";

        public IEvent TriggeringEvent => null;
    }

    internal sealed class TestEvent : IEvent
    {
        public Guid Id { get; } = Guid.NewGuid();

        public Guid EventTypeId => Guid.Empty;

        public string EventTypeIdString => "InputStateId";

        public string ObjectRepositoryMemberName => "InputState";

        public string Name => "input";

        /// <summary>
        /// Evaluated on each read, so every read returns a new timestamp.
        /// </summary>
        public DateTime TimeUtc => DateTime.UtcNow;

        public IDevice Device => null;
    }

    internal static class Internal
    {
        public static T Create<T>(string typeName, Assembly assembly, params object[] args)
        {
            var type = assembly.GetType(typeName, true);
            // NonPublic in the flags also admits internal constructors, and the argument types
            // select the overload; because of the true passed to GetType above, an unknown type
            // name throws.
            return (T)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, args, null);
        }
    }
}
