/*
 * Serves one WCF session per instance: on construction it loads the device, event type and adapter
 * configuration once, then answers read calls from that snapshot and forwards simulated events to
 * the executor. Devices are paged with an operation token. GetDevicesFirst opens at index 0, and
 * the client repeats GetDevicesNext with each returned token until IsOperationFinished is true.
 * Invalid tokens and executor errors reach the client as FaultException<EventSimulatorFault>
 * carrying a fault type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.ServiceModel;

using log4net;

using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.EventSimulatorService.Configuration;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.EventSimulatorService.Executor;
using Ixdalin.Vms.Shared.WcfServiceHost;
using Ixdalin.Vms.Shared.WebServices.Contracts;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventSimulator;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Core;
using Ixdalin.Infrastructure.ArgumentGuard;


namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.EventSimulatorService
{
	/// <summary>
	/// Provides access to the config data provided by central server.
	/// </summary>
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Single)]
	public class EventSimulatorServiceImpl : ServiceBaseImpl, Ixdalin.Vms.Shared.WebServices.Contracts.EventSimulator.IEventSimulatorService, Ixdalin.Vms.Shared.WebServices.Contracts.Shared.IVersion
	{
		#region Consts
		/// <summary>
		/// Upper bound on ChunkSize in CheckOperationToken, so valid chunk sizes run from 1 to 500.
		/// </summary>
		private const int MaxChunkCount = 500;
		private static readonly ILog Logger = LogManager.GetLogger(typeof(EventSimulatorServiceImpl));
		#endregion

		#region Attributes
		private readonly IEventManager eventManager;
		private readonly IConfigurationData configurationData;
		private readonly IEventExecutor eventExecutor;
		#endregion

		#region Init
		/// <summary>
		/// WCF uses this constructor and creates one instance per session. It takes the manager and
		/// registry from the host's static properties and the session id of the current
		/// authenticated call.
		/// </summary>
		public EventSimulatorServiceImpl() : this(EventSimulatorServiceHost.EventManager,
			new ConfigurationData(),
			new EventExecutor(EventSimulatorServiceHost.EventManager),
			EventSimulatorServiceHost.SessionChannelRegistry,
			WcfAuthenticationData.Current.SessionId)
		{
		}
		public EventSimulatorServiceImpl(IEventManager eventManager, IConfigurationData configurationData, IEventExecutor eventExecutor, ISessionChannelRegistry sessionChannelRegistry, string sessionId)
			: base(sessionChannelRegistry, sessionId, true)
		{
			ArgumentGuard.VerifyNullObject(eventManager, "eventManager");
			ArgumentGuard.VerifyNullObject(configurationData, "configurationData");
			ArgumentGuard.VerifyNullObject(eventExecutor, "eventExecutor");

			this.eventManager = eventManager;
			this.configurationData = configurationData;
			this.eventExecutor = eventExecutor;
			
			Init();
		}

		private void Init()
		{
			// configurationData needs the event manager before GetConfigurationData reads from it.
			// This load runs once for each new session, and its duration is logged.
			this.configurationData.Init(this.eventManager);

			var sw = Stopwatch.StartNew();
			Logger.InfoFormat("Get configuration data ... ");
			this.configurationData.GetConfigurationData();
			sw.Stop();
			Logger.InfoFormat("Get configuration data finished: time='{0}' ms", sw.ElapsedMilliseconds); 
		}
		#endregion
		
		#region IVersion Member
		/// <summary>
		/// Returns a fixed interface version of 1.0, whereas GetServerVersion reports the executing
		/// assembly's version.
		/// </summary>
		public virtual Version GetVersion()
		{
			return new Version(1,0);
		}
		#endregion

		#region IEventSimulatorService Member
		/// <summary>
		/// The current version 
		/// </summary>
		/// <returns></returns>
		public Version GetServerVersion()
		{
			return Assembly.GetExecutingAssembly().GetName().Version;
		}

		/// <summary>
		/// Gets a list of the first devices
		/// </summary>
		/// <param name="chunkSize"></param>
		/// <returns></returns>
		public DevicesResult GetDevicesFirst(int chunkSize)
		{
			var opToken = new DeviceOperationToken()
			{
				Next = 0,
				ChunkSize = chunkSize,
			};
			CheckOperationToken(opToken);
			int totalCount;
			var deviceCategories = GetDevicesFromConfigurationData(opToken, out totalCount).ToArray();
			var count = deviceCategories.Count();
			// Example with 1200 devices and a chunk size of 500: this call returns 500 devices,
			// 500 >= 1200 is false, so Next becomes 500. With only 300 devices, all of them are
			// returned, the operation is finished and Next stays 0.
			bool isFinished = (count + opToken.Next) >= totalCount;
			if (isFinished)
			{
				// clear next on the first call, so that the client does not need to call GetDevicesNext
				opToken.Next = 0; 
			}
			else
			{
				opToken.Next += count;
			}

			opToken.DeviceCount = totalCount;

			return new DevicesResult() { Devices = deviceCategories, OperationToken = opToken, IsOperationFinished = isFinished };
		}

		/// <summary>
		/// Gets an array with the next index and a list of the next devices
		/// </summary>
		/// <param name="operationToken">The next index to start from</param>
		/// <returns></returns>
		public DevicesResult GetDevicesNext(DeviceOperationToken operationToken)
		{
			var result = new DevicesResult();
			if (operationToken == null)
			{
				// ThrowException always throws, so no empty result is returned for a null token.
				ThrowException("Invalid token", EventSimulatorFaultType.InvalidOperationToken);
			}
			else
			{
				CheckOperationToken(operationToken);

				int totalCount;
				var deviceCategories = GetDevicesFromConfigurationData(operationToken, out totalCount).ToArray();
				var count = deviceCategories.Count();
				// A fresh token is returned and the caller's token is left unchanged. ChunkSize
				// carries over and DeviceCount is recounted from the configuration.
				var opToken = new DeviceOperationToken()
				{
					DeviceCount = totalCount,
					ChunkSize = operationToken.ChunkSize,
				};

				// Continuing the example: Next 500 returns devices 500 to 999 and Next 1000. Next
				// 1000 returns the last 200, and 1200 >= 1200 marks the operation finished and
				// resets Next to 0. A Next past the end yields no devices and is also finished.
				bool isFinished = (count + operationToken.Next) >= totalCount;
				if (isFinished)
				{
					opToken.Next = 0;
				}
				else
				{
					// if too many devices, assume client wants the next chunk
					opToken.Next = operationToken.Next + count;
				}

				result.Devices = deviceCategories;
				result.OperationToken = opToken;
				result.IsOperationFinished = isFinished;
			}
			return result;
		}

		/// <summary>
		/// Gets a list of the available peak event categories and types
		/// </summary>
		/// <returns></returns>
		public PeakEventTypeDescriptor[] GetPeakEventTypeDescriptors()
		{
			return configurationData.PeakEvents.Values.ToArray();
		}

		/// <summary>
		/// Gets a list of the available state event categories and types
		/// </summary>
		/// <returns></returns>
		public StateChangeEventTypeDescriptor[] GetStateChangeEventTypeDescriptors()
		{
			return configurationData.StateEvents.Values.ToArray();
		}

		/// <summary>
		/// Gets a list of the device adapter type names 
		/// </summary>
		/// <returns></returns>
		public string[] GetDeviceAdapterTypeNames()
		{
			return configurationData.DeviceAdapters.ToArray();
		}

		/// <summary>
		/// Sends an event task to the event manager
		/// </summary>
		/// <param name="eventTask"></param>
		public bool RaiseEvent(Event eventTask)
		{
			try
			{
				// The null guard sits inside the try, so a null event, like any executor failure,
				// reaches the client as an ExceptionFromEventManager fault carrying the
				// exception's message. Because ThrowException always throws, false is never
				// actually returned.
				ArgumentGuard.VerifyNullObject(eventTask, "eventTask");
				string logMsg = string.Format("Event received - Device:{0}  EventType:{1}", eventTask.EntityId, eventTask.EventKind.ToString());
				Logger.InfoFormat(logMsg);

				eventExecutor.Execute(eventTask);
				return true;
			}
			catch (Exception ex)
			{
				ThrowException(ex.Message, EventSimulatorFaultType.ExceptionFromEventManager);
				return false;
			}
		}
		#endregion

		private IEnumerable<EntityCategory> GetDevicesFromConfigurationData(DeviceOperationToken token, out int deviceCount)
		{
			// Paging with Skip and Take over Devices.Values relies on the same enumeration order
			// on every call. The collection is loaded once per instance, so calls within one
			// session page through the same sequence.
			var deviceCategories = this.configurationData.Devices.Values.Skip(token.Next).Take(token.ChunkSize);
			deviceCount = this.configurationData.Devices.Count();
			return deviceCategories;
		}

		#region Helper

		private static void CheckOperationToken(DeviceOperationToken token)
		{
			// The checks run in order and the first failing one throws. A ChunkSize above 500 or
			// of 0 and below both report ExceededChunkSize, while a negative Next reports
			// InvalidOperationToken.
			if (token.ChunkSize > MaxChunkCount)
			{
				ThrowException(string.Format("ChunkSize > {0}", MaxChunkCount), EventSimulatorFaultType.ExceededChunkSize);
			}
			if (token.ChunkSize <= 0)
			{
				ThrowException(string.Format("ChunkSize <= {0}", token.ChunkSize), EventSimulatorFaultType.ExceededChunkSize);
			}
			if (token.Next < 0)
			{
				ThrowException(string.Format("Next < {0}", token.Next), EventSimulatorFaultType.InvalidOperationToken);
			}
		}

		private static void ThrowException(string msg, EventSimulatorFaultType fault)
		{
			var e = new EventSimulatorFault()
			{
				Message = msg, 
				FaultType = fault, 
			};
			// The typed fault lets WCF clients catch FaultException<EventSimulatorFault> and
			// branch on FaultType. msg also becomes the fault reason.
			throw new FaultException<EventSimulatorFault>(e, msg); 
		}

		#endregion
	} // class EventSimulatorServiceImpl
}//namespace
