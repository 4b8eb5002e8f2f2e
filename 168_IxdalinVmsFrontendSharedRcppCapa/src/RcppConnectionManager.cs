/*
 * Collects device requests in a locked queue and runs them on Execute. Under the lock the queued
 * batch is copied and the queue emptied; a thread-pool work item then runs each request in order,
 * clears the running flag and raises ExecutionFinished before calling the optional finish
 * callback. Each password request opens its own RcpClient, sends one request and blocks that pool
 * thread until the device answers or three seconds pass, then reports the outcome through the
 * caller's FeedbackAction. The factory makes a new instance on every Create call, so callers never
 * share a queue.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;
using Vcs.RcpPlus;

namespace Ixdalin.Vms.Frontend.Shared.RcppCapabilities.Imp
{
    /// <summary>
    /// Queues RCP+ requests to devices and runs them on Execute, one after the other on a pool thread, reporting each
    /// through its callback. Only the password write is in the files' use (the initial password of 041's
    /// RcppDisablePasswordEnforcement); the other requests are not supported.
    /// </summary>
    public class RcppConnectionManager : IRcppConnectionManager
    {
        private const OpCode SetPasswordOpCode = (OpCode)0x028B1031;
        /// <summary>
        /// Used both as the request timeout passed to the client and as the longest wait for its
        /// answer.
        /// </summary>
        private const int TimeoutMs = 3000;
        /// <summary>
        /// Pending requests, each a closure that carries its own arguments; every access locks the
        /// list itself.
        /// </summary>
        private readonly List<Action> queued = new List<Action>();
        /// <summary>
        /// Volatile so that IsExecutionRunning, called on another thread, reads the value the pool
        /// thread last wrote.
        /// </summary>
        private volatile bool running;

        public bool DoDisconnectBeforeExecute { get; set; }

        /// <summary>
        /// The accessors are empty, so handlers added here are dropped and the event is never
        /// raised.
        /// </summary>
        public event EventHandler<RcppSucceededEventArgs> CheckPasswordFeedback { add { } remove { } }

        public event EventHandler<EventArgs> ExecutionFinished;

        public bool IsExecutionRunning() => running;

        /// <summary>Writes the new password of the level, logged on with the current password. The levels count from
        /// 0 (live 0, user 1, service 2: 041's service level is 2), RCP+'s password levels from 1.</summary>
        public void SetPassword(string protocol, string ip, string password, int level, string newPassword, FeedbackAction callback)
        {
            lock (queued)
            {
                // Nothing is sent at this point; the closure waits in the queue until the next
                // Execute.
                queued.Add(() =>
                {
                    var payload = new RcpOutputStream();
                    payload.writeString(newPassword);
                    // The client address is made of the protocol, the fixed user service with the
                    // current password, and the ip. Level 2, for example, is sent to RCP+ as level
                    // 3.
                    var status = Send(new RcpClient(protocol + "://service:" + password + "@" + ip, 0, (ushort)(level + 1)), SetPasswordOpCode, payload);
                    // SUCCESS reports Succeeded and ERROR reports AuthenticationFailed. Every
                    // other status, including the TIMEOUT left when no answer came, reports
                    // Timeout. The boolean is true only for SUCCESS.
                    callback(protocol, ip, status == RcpStatus.SUCCESS, status == RcpStatus.SUCCESS ? ConnectResultEnum.Succeeded : status == RcpStatus.ERROR ? ConnectResultEnum.AuthenticationFailed : ConnectResultEnum.Timeout);
                });
            }
        }

        public void Execute()
        {
            Execute(null);
        }

        /// <summary>
        /// Requests added after the snapshot wait for the next Execute. With an empty queue the
        /// work item still runs, so ExecutionFinished and the callback fire anyway, on a pool
        /// thread rather than the caller's thread.
        /// </summary>
        public void Execute(Action finishCallback)
        {
            Action[] batch;
            lock (queued)
            {
                batch = queued.ToArray();
                queued.Clear();
            }

            // Set before the work item is queued, so a caller that checks right after Execute
            // already sees true.
            running = true;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                foreach (var request in batch)
                {
                    request();
                }

                running = false;
                ExecutionFinished?.Invoke(this, EventArgs.Empty);
                finishCallback?.Invoke();
            });
        }

        /// <summary>
        /// The status starts as TIMEOUT and is replaced only by the header status of an answer.
        /// WaitOne returns on the answer or after TimeoutMs, so a silent device yields TIMEOUT
        /// after 3000 ms.
        /// </summary>
        private static RcpStatus Send(RcpClient client, OpCode opCode, RcpOutputStream payload)
        {
            var status = RcpStatus.TIMEOUT;
            using (var answered = new ManualResetEvent(false))
            {
                client.sendRequest(TimeoutMs, opCode, payload, (data, header, stream) => { status = (RcpStatus)header.status; answered.Set(); }, null);
                answered.WaitOne(TimeoutMs);
            }

            return status;
        }

        /// <summary>
        /// Every other operation throws NotSupportedException when called, ExecuteAllAsync
        /// included, so queued work runs only through Execute.
        /// </summary>
        public void CheckPassword(string protocol, string ip, string password) { throw new NotSupportedException(); }
        public void GetHardwareVersion(string protocol, string ip, string password, Action<bool, int> callback) { throw new NotSupportedException(); }
        public Task<(bool, int)> GetHardwareVersionAsync(string protocol, string ip, string password) { throw new NotSupportedException(); }
        public void GetSoftwareVersion(string protocol, string ip, string password, Action<bool, Version> callback) { throw new NotSupportedException(); }
        public Task<(bool, Version)> GetSoftwareVersionAsync(string protocol, string ip, string password) { throw new NotSupportedException(); }
        public void GetCtn(string protocol, string ip, string password, Action<bool, string> callback) { throw new NotSupportedException(); }
        public void GetVideoOperationModeEncoder(string protocol, string ip, string password, Action<bool, VcsVideoOperationMode> callback) { throw new NotSupportedException(); }
        public void GetDeviceCapabilities(string protocol, string ip, string password, Action<bool, RcppSubdevice> callback) { throw new NotSupportedException(); }
        public void GetStorageMediumTypeAvailable(string protocol, string ip, string password, Action<bool, VcsStorageMedia> callback) { throw new NotSupportedException(); }
        public void GetCapabilityList(string protocol, string ip, string password, Action<bool, RcppCapabilityList> callback) { throw new NotSupportedException(); }
        public void GetCrossDependencies(string protocol, string ip, string password, int numDes, Action<bool, int, List<RcppCodecPair>> callback) { throw new NotSupportedException(); }
        public void GetCurrentCodecs(string protocol, string ip, string password, int numDes, Action<bool, uint, uint> callback) { throw new NotSupportedException(); }
        public void GetPtzAvailable(string protocol, string ip, string password, Action<bool, bool> callback) { throw new NotSupportedException(); }
        public void GetDeviceTypeIds(string protocol, string ip, string password, Action<bool, int, int, int> callback) { throw new NotSupportedException(); }
        public void GetDecoderLayoutList(string protocol, string ip, string password, int channel, Action<bool, VcsDecoderLayout> callback) { throw new NotSupportedException(); }
        public void GetLocalHttpsPort(string protocol, string ip, string password, Action<bool, int> callback) { throw new NotSupportedException(); }
        public void GetVideoJetConnectIpAddress(string protocol, string ip, string password, Action<bool, IPAddress> callback) { throw new NotSupportedException(); }
        public void SetPasswordEnforcement(string protocol, string ip, string password, bool enforce, FeedbackAction callback) { throw new NotSupportedException(); }
        public void GetIscsiDiscovery(string protocol, string ip, string username, string password, string iscsiIp, string iscsiPassword, Action<bool, string> callback) { throw new NotSupportedException(); }
        public void GetMultipathCheck(string protocol, string ip, string username, string password, string iscsiIp, string alternativeIp, Action<bool, uint, string> callback) { throw new NotSupportedException(); }
        public void SetViprocOnOff(string protocol, string ipAddress, string password, bool enableVca, int line, Action<bool> callback) { throw new NotSupportedException(); }
        public void SetViprocMode(string protocol, string ipAddress, string password, VcsViprocMode vcsViprocMode, int line, Action<bool> callback) { throw new NotSupportedException(); }
        public void GetDeviceId(string protocol, string ip, string password, Action<bool, Guid> callback) { throw new NotSupportedException(); }
        public void GetPasswordEnforcement(string protocol, string ip, string username, string password, int level, object userData, Action<bool, bool, bool, bool?, object> callback) { throw new NotSupportedException(); }
        public void GetPasswordSettings(string protocol, string ip, string userName, string password, int level, object userData, Action<bool, bool, object> callback) { throw new NotSupportedException(); }
        public Task ExecuteAllAsync() { throw new NotSupportedException(); }
    }

    /// <summary>Makes a connection manager for each caller.</summary>
    public class RcppConnectionManagerFactory : IRcppConnectionManagerFactory
    {
        /// <summary>
        /// Each call gives a fresh manager with its own queue and its own running flag.
        /// </summary>
        public IRcppConnectionManager Create() => new RcppConnectionManager();
    }
}
