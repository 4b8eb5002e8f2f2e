/*
 * Fakes shared by the device-control and logbook-search tests. Answering is a RealProxy that
 * implements any interface from a table of functions keyed by method name and records each call's
 * name in order. Session uses it to build a data-access service that reads its mutable fields
 * whenever it is called, so tests can change groups, directives and entities at any point.
 * Devices, LogWriterDevice and Exporter are plain in-memory implementations whose public lists the
 * tests inspect after calling the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services.ServerServices.Common;
using Ixdalin.Vms.Shared.Export;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

namespace Ixdalin.Tests.DeviceControl
{
    /// <summary>
    /// Answers an interface (given as a type) by method name from the given functions and records
    /// the calls; other methods return their type's default.
    /// </summary>
    internal class Answering : RealProxy
    {
        private readonly Dictionary<string, Func<object[], object>> answers;
        private readonly List<string> calls;

        public Answering(Type type, Dictionary<string, Func<object[], object>> answers, List<string> calls = null) : base(type)
        {
            this.answers = answers;
            // A caller-supplied list lets a test read the recorded call order. Without one, the
            // calls go to a private list.
            this.calls = calls ?? new List<string>();
        }

        /// <summary>
        /// Casts the transparent proxy to the interface. This overload keeps the recorded calls
        /// private.
        /// </summary>
        public static T Of<T>(Dictionary<string, Func<object[], object>> answers) => (T)new Answering(typeof(T), answers).GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            // Locked because a shared list can be written from scheduler threads and test-thread
            // handlers at the same time.
            lock (calls) calls.Add(method.Name);
            // Matching is by name only, so all overloads of a method share one answer. Unanswered
            // value-type methods return their default (for example, false for bool), while void
            // and reference-type methods return null.
            object result = answers.TryGetValue(method.Name, out var answer) ? answer(call.Args)
                : method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
            // The return message carries no out arguments, so methods with out or ref parameters
            // get nothing back through them.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    /// <summary>
    /// A session's data access: an operator of the group "Operators" (admins are the other group),
    /// with the given client directives and entities.
    /// </summary>
    internal class Session : IServiceFactory<IDataAccessService>
    {
        /// <summary>
        /// Static, so both group ids stay the same across all test instances in the process.
        /// </summary>
        public static readonly Guid Admins = Guid.NewGuid(), Operators = Guid.NewGuid();
        public Guid Group = Operators;
        /// <summary>
        /// Only Operators has a directive. The admin group has none, so directive lookups for
        /// Admins come back empty.
        /// </summary>
        public ClientDirectives[] Directives = { new ClientDirectives { UserGroupId = Operators, LogbookAccess = true } };
        public Entity[] Entities = new Entity[0];

        /// <summary>
        /// Each call creates a new proxy whose lambdas read the fields when they run, so changes a
        /// test makes after construction still take effect.
        /// </summary>
        public IDataAccessService CreateService() => Answering.Of<IDataAccessService>(new Dictionary<string, Func<object[], object>>
        {
            ["GetAuthenticatedSessionInfo"] = a => new AuthenticatedSessionInfo { FirstUserName = "operator", FirstUserGroupId = Group },
            ["GetUserGroups"] = a => new[] { new AuthenticationGroup { Id = Admins, IsAdminGroup = true }, new AuthenticationGroup { Id = Operators } },
            ["GetClientDirectives"] = a => Directives.Where(d => ((Guid[])a[0]).Contains(d.UserGroupId)).ToArray(),
            ["GetEntitiesByIds"] = a => Entities.Where(e => ((Guid[])a[0]).Contains(e.Id)).ToArray(),
            ["GetDirectiveDenialsByEntityIds"] = a => new DirectiveDenialResults[0],
        });
    }

    internal class LogWriterDevice : IDevice, ILogWriter
    {
        public readonly List<string> Written = new List<string>();
        public Guid Id { get; } = Guid.NewGuid();
        public string Name => "Logbook";
        public string QualifiedTypeName => GetType().FullName;
        public void Write(string message) => Written.Add(message);
        /// <summary>
        /// The two-argument form prefixes the message with "user: ", which the hosted logbook test
        /// expects.
        /// </summary>
        public void Write(string message, string userName) => Written.Add(userName + ": " + message);
    }

    internal class Devices : IEventManager
    {
        public readonly List<IDevice> All = new List<IDevice>();
        public IDictionary<string, DeviceTypeRecord> DeviceTypes { get; } = new Dictionary<string, DeviceTypeRecord>();
        public IDevice GetDevice(Guid deviceId) => All.FirstOrDefault(d => d.Id == deviceId);
        public IEnumerable<IDevice> GetAllDevices() => All;
        public void SendSystemError(string text) { }
        public void SendSystemWarning(string text) { }
    }

    /// <summary>
    /// An exporter holding its export results; the estimate is one byte per second and camera.
    /// </summary>
    internal class Exporter : IArchiveExporter
    {
        public readonly List<ExportResult> Results = new List<ExportResult>();
        public readonly List<Guid> Cancelled = new List<Guid>();

        public long EstimateExportSize(ExportParameters parameters, Action<ExportStateInfo> progress)
        {
            // Counts entries, not distinct cameras, so a duplicated id also throws. The parameter
            // name is "cameraIds".
            if (parameters.CamerasAndRanges.Length > 1) throw new ArgumentException("One camera at a time.", "cameraIds");
            // Sums the whole seconds of every range, truncated to long. A range of two minutes
            // gives 120.
            return parameters.CamerasAndRanges.SelectMany(c => c.Ranges).Sum(r => (long)(r.EndTimeUtc - r.StartTimeUtc).TotalSeconds);
        }

        /// <summary>
        /// Records every id and reports success without checking Results.
        /// </summary>
        public bool CancelExport(Guid exportId) { Cancelled.Add(exportId); return true; }
        /// <summary>
        /// A null id list returns all results. The time and user-name arguments are ignored.
        /// </summary>
        public ExportResult[] GetExportResults(Guid[] ids, DateTime? after, DateTime? before, bool withoutUserName) => Results.Where(r => ids == null || ids.Contains(r.ExportId)).ToArray();
        public Guid ExportRecordings(ExportParameters parameters, Action<ExportStateInfo> progress, Action<ExportResult> finished) => throw new NotSupportedException();
        public ExportStateInfo[] GetExportStates(Guid[] exportIds) => throw new NotSupportedException();
        public DriveDescription[] GetAvailableDrives() => throw new NotSupportedException();
    }
}
