/*
 * Answers password checks for the ping tests without devices on the network. CheckPassword only
 * queues an address and password. Execute takes the queue and, on a pool thread, raises one
 * CheckPasswordFeedback per request and then ExecutionFinished. Create returns this same instance,
 * so every manager the factory hands out shares one queue, one running flag and one set of event
 * subscribers. Silent turns Execute into a no-op that leaves queued requests unanswered. Every
 * other member throws NotSupportedException, so only the password-check path works with it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Vms.Frontend.Shared.RcppCapabilities;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;
using Vcs.RcpPlus;

namespace Ixdalin.Tests.ConfigClientRcpPlus
{
    /// <summary>
    /// Test connection manager (no part implements IRcppConnectionManager yet): checks queued passwords against the
    /// RCP+ stand-in's devices on a pool thread and reports each through CheckPasswordFeedback.
    /// </summary>
    internal class StandInRcppConnectionManager : IRcppConnectionManager, IRcppConnectionManagerFactory
    {
        /// <summary>
        /// Pairs of address and password waiting for the next Execute. Every access locks this
        /// list, so queuing a request and taking a batch never interleave.
        /// </summary>
        private readonly List<Tuple<string, string>> queued = new List<Tuple<string, string>>();
        /// <summary>
        /// volatile so that IsExecutionRunning, read on another thread, sees the value the pool
        /// thread last wrote.
        /// </summary>
        private volatile bool running;
        public bool Silent { get; set; }

        /// <summary>
        /// Returns itself, so the connection works with the very instance whose Silent flag and
        /// events the test set up.
        /// </summary>
        public IRcppConnectionManager Create() { return this; }
        public bool DoDisconnectBeforeExecute { get; set; }
        public bool IsExecutionRunning() { return running; }
        public event EventHandler<RcppSucceededEventArgs> CheckPasswordFeedback;
        public event EventHandler<EventArgs> ExecutionFinished;
        /// <summary>
        /// The protocol is not checked; requests are answered in the order they were queued, and a
        /// repeated address is checked once per queued entry.
        /// </summary>
        public void CheckPassword(string protocol, string ip, string password) { lock (queued) queued.Add(Tuple.Create(ip, password)); }
        public void Execute(Action finishCallback) { Execute(); }

        public void Execute()
        {
            // In silent mode nothing is taken from the queue and no event is raised, not even
            // ExecutionFinished.
            if (Silent) return;
            Tuple<string, string>[] batch;
            // The batch is copied and the queue emptied under one lock, so checks queued while
            // this batch runs wait for the next Execute.
            lock (queued) { batch = queued.ToArray(); queued.Clear(); }
            // Set before the work item is queued, so a caller never sees false between Execute
            // returning and the work starting.
            running = true;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                foreach (var request in batch)
                {
                    var device = StandInRcpDevices.Find(request.Item1);
                    // An unknown address gives ConnectFailed, a matching password Succeeded, any
                    // other password AuthenticationFailed. For example, "ping-refused.test"
                    // registered with "other" and checked with "pw" yields AuthenticationFailed
                    // with the success flag false.
                    var result = device == null ? ConnectResultEnum.ConnectFailed
                        : device.Password == request.Item2 ? ConnectResultEnum.Succeeded : ConnectResultEnum.AuthenticationFailed;
                    // Handlers run on the pool thread, once per request, in batch order.
                    CheckPasswordFeedback?.Invoke(this, new RcppSucceededEventArgs(request.Item1, result == ConnectResultEnum.Succeeded, result));
                }
                // Cleared before ExecutionFinished is raised, so its handlers already see the
                // execution as over. An empty batch still raises ExecutionFinished, with no
                // feedback before it.
                running = false;
                ExecutionFinished?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// None of the queries from here on is answered; each throws NotSupportedException at once.
        /// </summary>
        public void GetHardwareVersion(string protocol, string ip, string password, Action<bool, int> callback) { throw new NotSupportedException(); }
        public Task<(bool, int)> GetHardwareVersionAsync(string protocol, string ip, string password) { throw new NotSupportedException(); }
        public void GetSoftwareVersion(string protocol, string ip, string password, Action<bool, Version> callback) { throw new NotSupportedException(); }
        public Task<(bool, Version)> GetSoftwareVersionAsync(string protocol, string ip, string password) { throw new NotSupportedException(); }
        public void GetCtn(string protocol, string ip, string password, Action<bool, string> callback) { throw new NotSupportedException(); }
        public void GetVideoOperationModeEncoder(string protocol, string ip, string password, Action<bool, VcsVideoOperationMode> callback) { throw new NotSupportedException(); }
        public void GetDeviceCapabilities(string protocol, string ip, string password, Action<bool, RcppSubdevice> callback) { throw new NotSupportedException(); }
        public void GetStorageMediumTypeAvailable(string protocol, string ip, string password, Action<bool, VcsStorageMedia> callback) { throw new NotSupportedException(); }
        public void GetCapabilityList(string protocol, string ip, string password, Action<bool, RcppCapabilityList> callback) { throw new NotSupportedException(); }
        public void GetCrossDependencies(string protocol, string ip, string password, int numDes, Action<bool, int, System.Collections.Generic.List<RcppCodecPair>> callback) { throw new NotSupportedException(); }
        public void GetCurrentCodecs(string protocol, string ip, string password, int numDes, Action<bool, uint, uint> callback) { throw new NotSupportedException(); }
        public void GetPtzAvailable(string protocol, string ip, string password, Action<bool, bool> callback) { throw new NotSupportedException(); }
        public void GetDeviceTypeIds(string protocol, string ip, string password, Action<bool, int, int, int> callback) { throw new NotSupportedException(); }
        public void GetDecoderLayoutList(string protocol, string ip, string password, int channel, Action<bool, VcsDecoderLayout> callback) { throw new NotSupportedException(); }
        public void GetLocalHttpsPort(string protocol, string ip, string password, Action<bool, int> callback) { throw new NotSupportedException(); }
        public void GetVideoJetConnectIpAddress(string protocol, string ip, string password, Action<bool, IPAddress> callback) { throw new NotSupportedException(); }
        public void SetPasswordEnforcement(string protocol, string ip, string password, bool enforce, FeedbackAction callback) { throw new NotSupportedException(); }
        public void SetPassword(string protocol, string ip, string password, int level, string newPassword, FeedbackAction callback) { throw new NotSupportedException(); }
        public void GetIscsiDiscovery(string protocol, string ip, string username, string password, string iscsiIp, string iscsiPassword, Action<bool, string> callback) { throw new NotSupportedException(); }
        public void GetMultipathCheck(string protocol, string ip, string username, string password, string iscsiIp, string alternativeIp, Action<bool, uint, string> callback) { throw new NotSupportedException(); }
        public void SetViprocOnOff(string protocol, string ipAddress, string password, bool enableVca, int line, Action<bool> callback) { throw new NotSupportedException(); }
        public void SetViprocMode(string protocol, string ipAddress, string password, VcsViprocMode vcsViprocMode, int line, Action<bool> callback) { throw new NotSupportedException(); }
        public void GetDeviceId(string protocol, string ip, string password, Action<bool, Guid> callback) { throw new NotSupportedException(); }
        public void GetPasswordEnforcement(string protocol, string ip, string username, string password, int level, object userData, Action<bool, bool, bool, bool?, object> callback) { throw new NotSupportedException(); }
        public void GetPasswordSettings(string protocol, string ip, string userName, string password, int level, object userData, Action<bool, bool, object> callback) { throw new NotSupportedException(); }
        public Task ExecuteAllAsync() { throw new NotSupportedException(); }
    }
}
