/*
 * Checks device passwords through one connection manager created at construction and reports each
 * outcome through the ConnectionResult event. Connect queues a single check, runs the manager, and
 * blocks on an AutoResetEvent until the feedback handler signals or the timeout passes. If no
 * feedback came, it returns a Timeout result. ConnectAsynchronously queues many checks, attaches
 * feedback and completion handlers, and returns at once; the handlers are detached when the
 * manager raises ExecutionFinished.
 */
using Ixdalin.Vms.Frontend.Shared.RcppCapabilities;
using log4net;

using System;
using System.Threading;
using System.Collections.Generic;

namespace Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector.Imp
{
	internal class RcppConnection : IRcppConnection
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(RcppConnection));
		private readonly IRcppConnectionManager rcppConnectionManager;
		private TimeSpan defaultTimeout;
		private int connectCounter;

		public RcppConnection(IRcppConnectionManagerFactory rcppConnectionManagerFactory)
			: this(rcppConnectionManagerFactory, 5 /*seconds*/)
		{
		}

		public RcppConnection(IRcppConnectionManagerFactory rcppConnectionManagerFactory, int timeoutSec)
		{
			rcppConnectionManager = rcppConnectionManagerFactory.Create();
			// A negative value becomes minus one millisecond, which WaitOne treats as an infinite
			// wait. Otherwise the seconds are split into hours, minutes and seconds, so 3725 gives
			// 1:02:05.
			if(timeoutSec < 0) defaultTimeout = new TimeSpan(0, 0, 0, 0, -1);
			else defaultTimeout = new TimeSpan(timeoutSec/3600, (timeoutSec/60) % 60, timeoutSec%60);
		}

		public TimeSpan DefaultTimeout { get { return defaultTimeout; } }

		public event EventHandler Connecting;

		private void OnConnecting()
		{
			var handler = Connecting;
			if (handler != null) handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Shared by every synchronous Connect on this instance and signalled from the feedback
		/// handler.
		/// </summary>
		private AutoResetEvent syncjobFinishedEvent = new AutoResetEvent(false);
		
		public ConnectResultEventArgs Connect(string protocol, string ipAddress, string password)
		{
			return Connect(protocol, ipAddress, password, defaultTimeout);
		}

		public ConnectResultEventArgs Connect(string protocol, string ipAddress, string password, TimeSpan timeout)
		{
			ConnectResultEventArgs connectRes = null;
			var handler = new EventHandler<RcppSucceededEventArgs>(
				(sender, e) =>
				{
					// Captured by the enclosing method, so a result set here is what Connect
					// returns once the wait ends.
					connectRes = new ConnectResultEventArgs( e.IpAddress, e.Succeeded, e.Result );
					OnConnectionResult(connectRes);
					syncjobFinishedEvent.Set();
				});

			// set the handler
			rcppConnectionManager.CheckPasswordFeedback += handler;

			// set connect target
			rcppConnectionManager.CheckPassword(protocol, ipAddress, password ?? string.Empty);

			// call async service
			syncjobFinishedEvent.Reset();
			// The event is cleared before the manager starts, so a signal left over from an
			// earlier call cannot end the wait below.
			OnConnecting();
			rcppConnectionManager.Execute();

			// wait until query is finished or timeout
			syncjobFinishedEvent.WaitOne(timeout, false);

			// remove the handler
			rcppConnectionManager.CheckPasswordFeedback -= handler;

			// if something went wrong, generate connection timeout
			if (connectRes == null)
			{
				// If no feedback arrived within the timeout, a failed Timeout result is returned
				// for the requested address.
				connectRes = new ConnectResultEventArgs(ipAddress, false, ConnectResultEnum.Timeout);
			}

			return connectRes;
		}

		public event EventHandler<ConnectResultEventArgs> ConnectionResult;

		private void OnConnectionResult(ConnectResultEventArgs e)
		{
			var handler = ConnectionResult;
			if (handler != null) handler(this, e);
		}

		public void ConnectAsynchronously(string protocol, string ipAddress, string password)
		{
			ConnectAsynchronously(new[]{new Tuple<string, string, string>(protocol, ipAddress, password)});
		}

		public bool IsAsyncConnecting()
		{
			return rcppConnectionManager.IsExecutionRunning();
		}

		public void ConnectAsynchronously(IEnumerable<Tuple<string, string, string>> ipPasswordPairList)
		{
			logger.DebugFormat("{0}", connectCounter);
			// The counter is only logged for tracing; it is lowered again in
			// rcppConnectionManager_ExecutionFinished.
			Interlocked.Increment(ref connectCounter);

			var validConnection = 0;

			foreach (var tuple in ipPasswordPairList)
			{
				// set connect target
				rcppConnectionManager.CheckPassword(tuple.Item1, tuple.Item2, tuple.Item3 ?? string.Empty);
				logger.DebugFormat("ip: {0}://{1}", tuple.Item1, tuple.Item2);
				validConnection += 1;
			}

			// With an empty list nothing is queued, so no handlers are attached and Connecting is
			// not raised.
			if (validConnection == 0) return;

			OnConnecting();

			// set the handler
			rcppConnectionManager.CheckPasswordFeedback += OnCheckPasswordFeedback;
			// Handlers are attached after queuing and before Execute, so feedback for every queued
			// target reaches OnCheckPasswordFeedback.
			rcppConnectionManager.ExecutionFinished += rcppConnectionManager_ExecutionFinished;

			// execute parallel connect with several ips
			rcppConnectionManager.Execute();
		}

		private void rcppConnectionManager_ExecutionFinished(object sender, EventArgs e)
		{
			// remove the handler
			rcppConnectionManager.CheckPasswordFeedback -= OnCheckPasswordFeedback;
			rcppConnectionManager.ExecutionFinished -= rcppConnectionManager_ExecutionFinished;
			
			// decrement async counter
			Interlocked.Decrement(ref connectCounter);
			
			logger.DebugFormat("{0}", connectCounter);
		}

		private void OnCheckPasswordFeedback(object sender, RcppSucceededEventArgs e)
		{
			OnConnectionResult(new ConnectResultEventArgs(e.IpAddress, e.Succeeded, e.Result));
			logger.DebugFormat("ip: {0} succeeded: {1}", e.IpAddress, e.Succeeded);
		}
	}
}
