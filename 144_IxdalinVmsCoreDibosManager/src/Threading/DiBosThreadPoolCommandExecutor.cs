using System;
using System.Collections.Generic;
using System.Threading;
using Ixdalin.Vms.Core.CommandExecutor;
using Ixdalin.Vms.Core.DibosManager.Commands;
using log4net;

namespace Ixdalin.Vms.Core.DibosManager.Threading
{
	/// <summary>
	/// Implements a thread pool that executes commands that have been added to a command queue.
	/// 
	/// This command executor is able to synchronize multiple threads such that no two threads are in
	/// the code path of a single dibos camera simultanously.
	/// Since that is not possible for connection maintenance commands, all other commands need to
	/// be separated from these commands in a way that starting a connection maintenance commands
	/// for a certain camera requires all other commands for that camera to be finished.
	/// </summary>
	public class DiBosThreadPoolCommandExecutor : ICommandExecutor
	{
		#region members
		private static ILog logger = LogManager.GetLogger(typeof(DiBosThreadPoolCommandExecutor));

		/// <summary>
		/// Per-thread state. The wait handle starts signalled, so a new thread makes its first pass
		/// without waiting.
		/// </summary>
		internal class ThreadData
		{
			public Thread thread;
			public ICmd lastCommand;
			public DateTime lastExecutionStartedTime;
			public DateTime lastExecutionFinishedTime;
			public bool timeoutWarningIssued;
			public bool commandCancelled;

			/// <summary>
			/// Holds a queue of commands to be executed in FIFO order for this execution thread
			/// </summary>
			public LinkedList<ICmd> commandQueue = new LinkedList<ICmd>();


			/// <summary>
			/// Signals that commands have been added to the commandQueue or that the execution thread timed out waiting
			/// for a new command.
			/// </summary>
			public EventWaitHandle waitHandle = new AutoResetEvent(true);
		}

		const int defaultMaxThreads = 25;

		/// <summary>
		/// Read on every access so configuration changes apply at runtime. Zero or negative falls
		/// back to 25.
		/// </summary>
		private static int MaxThreads
		{
			get
			{
				int rValue = UpdatedAppSettings.AppSettings.GetInt("DiBosThreadCount", defaultMaxThreads);
				return (rValue <= 0) ? defaultMaxThreads : rValue;
			}
		}

		private static int StackSize
		{
			get
			{
				int kbytes = UpdatedAppSettings.AppSettings.GetInt("DiBosThreadStackSizeKB", 0);
				// Zero or negative gives 0, meaning the default stack size. For example, 256 gives
				// 262144 bytes.
				return (kbytes <= 0) ? 0 : kbytes*1024;
			}
		}


		/// <summary>
		/// Holds the set of all active command execution threads and their queues.
		/// </summary>
		private List<ThreadData> threads = new List<ThreadData>();


		/// <summary>
		/// Holds a map of those execution threads that are currently executing a dibos command.
		/// </summary>
		/// <remarks>
		/// Dibos commands are commands of types
		/// <see cref="DibosCmdBase"/> and <see cref="DibosConnectionMaintenanceCmdBase"/>.
		/// </remarks>
		private Dictionary<DibosDescriptor, ThreadData> activeCommands = new Dictionary<DibosDescriptor, ThreadData>();


		/// <summary>
		/// Maps thread IDs of idle threads to their ThreadData.
		/// </summary>
		private Dictionary<int, ThreadData> idleThreads = new Dictionary<int, ThreadData>();

		/// <summary>
		/// Caches the number of commands per dibos descriptor for decision making on creation of
		/// new execution threads. 
		/// </summary>
		private Dictionary<DibosDescriptor, int> dibosNumCommands = new Dictionary<DibosDescriptor, int>();

		/// <summary>
		/// Holds commands that should execute on any thread of this <see cref="DiBosThreadPoolCommandExecutor"/>.
		/// 
		/// This queue does not hold dibos command that could be executed immediatly. It is only
		/// filled up when a command is executed that needs to restrict its execution to specific execution
		/// threads.
		/// </summary>
		private LinkedList<ICmd> commandQueue = new LinkedList<ICmd>();

		/// <summary>
		/// Maps dibos descriptors to the node in the common queue that hold the dibos connection command.
		/// </summary>
		private Dictionary<DibosDescriptor, LinkedListNode<ICmd>> dibosConnectCmds =
			new Dictionary<DibosDescriptor, LinkedListNode<ICmd>>();

		private int threadNameIdGen;


		private volatile bool shutDown = false;
		#endregion members

		#region properties

		/// <summary>
		/// All shared collections are guarded by a lock on commandQueue. Stop clears that list but
		/// never replaces it, so the lock identity stays the same.
		/// </summary>
		private object SyncObj
		{
			get { return commandQueue; }
		}
		#endregion

		/// <summary/>
		public void Start()
		{
			logger.DebugFormat("starting threadpool with a maximum of {0} threads", MaxThreads);

			shutDown = false;
			Thread commandTimeoutThread = new Thread(CheckCommandTimeoutProc);
			commandTimeoutThread.Name = "DiBosThreadPool";
			commandTimeoutThread.SetApartmentState(ApartmentState.MTA);
			commandTimeoutThread.IsBackground = true;
			commandTimeoutThread.Start();
		}

		/// <summary/>
		public void Stop()
		{
			lock (SyncObj)
			{
				logger.Debug("stopping.");
				commandQueue.Clear();
				shutDown = true;
				foreach (ThreadData td in threads)
				{
					td.waitHandle.Set();
				}
			}
		}

		/// <summary/>
		public void AddCommand(ICmd command)
		{
			lock (SyncObj)
			{
				if (shutDown)
				{
					logger.ErrorFormat("Adding Command after Stop() has been called.");
				}
				// Rejected duplicates are not counted and wake no thread.
				if (! EnqueueCommand(command) )
				{
					return;
				}
				ManageThreadsCommandAdded(command);
			}
		}

		private bool EnqueueCommand(ICmd command)
		{
			DibosCmdBase dibosCommand = command as DibosCmdBase;
			DibosConnectionMaintenanceCmdBase dibosConnectCommand = command as DibosConnectionMaintenanceCmdBase;
			// Logged before enqueueing, so the reported count excludes this command.
			CheckThreadQueue(command,false);
			if (dibosConnectCommand!=null)
			{
				LinkedListNode<ICmd> prev;
				if (dibosConnectCmds.TryGetValue(dibosConnectCommand.Descriptor, out prev))
				{
					// A pending maintenance command of the same type for this descriptor already
					// exists, so the newcomer is dropped.
					if (prev.Value.GetType() == dibosConnectCommand.GetType())
					{
						logger.DebugFormat("ignoring command(same type): {0}", command);
						return false;
					}
					
					// A CheckConnectionCmd never replaces another pending maintenance command.
					if (dibosConnectCommand is CheckConnectionCmd)
					{
						logger.DebugFormat("ignoring command. keeping {0}", prev.Value);
						return false;
					}
					
					// evict other connect commands for the same dibos descriptor from queue.
					prev.List.Remove(prev);
				}
				// The node is remembered so a later maintenance command can evict it, even after
				// it moved to a thread queue.
				prev = commandQueue.AddLast(command);
				dibosConnectCmds[dibosConnectCommand.Descriptor] = prev;
			}
			else
			{
				commandQueue.AddLast(command);
			}
			// Counts pending commands per descriptor. PostprocessCommandExecuted decrements it,
			// and ManageThreadsCommandAdded uses the number of descriptors to decide whether to
			// start threads.
			if (dibosCommand != null)
			{
				if( dibosNumCommands.ContainsKey(dibosCommand.Descriptor))
				{
					dibosNumCommands[dibosCommand.Descriptor] += 1;
				}
				else
				{
					dibosNumCommands[dibosCommand.Descriptor] = 1;
				}
			}
			return true;

		}

		private void ProcessCommandQueueThreadProc(object param)
		{
			ThreadData threadData = (ThreadData) param;
			try
			{
				logger.DebugFormat("Thread created. # of Threads: {0}; max # of Threads: {1}", threads.Count, MaxThreads);
				while (!shutDown)
				{
					// AutoReset event, woken by new work, Stop or ReleaseIdleThread.
					threadData.waitHandle.WaitOne();
					Monitor.Enter(SyncObj);
					try
					{
						ProcessCommandQueues(threadData.commandQueue, commandQueue, threadData, SyncObj);
						idleThreads[threadData.thread.ManagedThreadId] = threadData;
						// Surplus threads exit, for example after DiBosThreadCount is lowered at
						// runtime. Shutdown also ends the loop here.
						if (threads.Count > MaxThreads || shutDown)
						{
							logger.DebugFormat("threads.Count={0}, MaxThread={1}, shutDown={2}", threads.Count,
														  MaxThreads, shutDown);
							// shutdown if this thread was not necessary thread
							CleanupOnThreadTermination(threadData);
							break;
						}
					}
					finally
					{
						Monitor.Exit(SyncObj);
					}
				}
			}
			catch (System.Threading.ThreadAbortException )
			{
				// terminate
			}
			catch (Exception e)
			{
				logger.Error("Exception occured.", e);
			}
			finally
			{
				lock (SyncObj)
				{
					// Runs after the cleanup inside the loop as well. Removing an entry twice is
					// harmless.
					CleanupOnThreadTermination(threadData);
				}
				logger.DebugFormat("exiting thread. # of threads left: {0}; MaxThreads: {1}", threads.Count, MaxThreads);
			}
		}

		private void CleanupOnThreadTermination(ThreadData threadData )
		{
			idleThreads.Remove(threadData.thread.ManagedThreadId);
			threads.Remove(threadData);
		}

		private void ProcessCommandQueues(LinkedList<ICmd> primaryQueue,LinkedList<ICmd> secondaryQueue,ThreadData threadData,object syncObject)
		{
			for (;;)
			{
				ICmd command;
				if (primaryQueue.Count > 0)
				{
					// The thread's own queue goes first. It holds commands forwarded for the
					// descriptor this thread owns, which keeps their FIFO order.
					command = DequeueCommand(primaryQueue,threadData);
				}
				else if (secondaryQueue.Count > 0)
				{
					command = DequeueCommand(secondaryQueue,threadData);
				}
				else
				{
					break;
				}
				if (command == null)
				{
					// Null means the command was forwarded to the thread owning its descriptor.
					// Continue with the next one.
					continue;
				}
				idleThreads.Remove(threadData.thread.ManagedThreadId);
				threadData.lastExecutionStartedTime = DateTime.Now;
				threadData.lastCommand = command;
				threadData.timeoutWarningIssued = false;
				threadData.commandCancelled = false;
				// The lock is released during Execute so other threads, AddCommand and the timeout
				// checker keep running. The thread holds it again before updating shared state.
				Monitor.Exit(syncObject);
					try
					{
						logger.DebugFormat("Running: {0}", command);
						command.Execute();
					}
				catch (ThreadAbortException)
				{
					throw;
				}
					catch (Exception e)
					{
						logger.Error("Execution failed", e);	
					}
				Monitor.Enter(syncObject);
				threadData.lastCommand = null;
				threadData.lastExecutionFinishedTime = DateTime.Now;
				PostprocessCommandExecuted(command, threadData);
			}
		}


		private ICmd DequeueCommand(LinkedList<ICmd> queue, ThreadData threadData)
		{
			if (queue.Count == 0)
			{
				return null;
			}
			// dequeue next command
			LinkedListNode<ICmd> next = queue.First;
			queue.RemoveFirst();

			DibosCmdBase dibosCommand = next.Value as DibosCmdBase;
			DibosConnectionMaintenanceCmdBase dibosConnectCommand = next.Value as DibosConnectionMaintenanceCmdBase;

			if (dibosCommand != null)
			{
				ThreadData tdata;
				if (activeCommands.TryGetValue(dibosCommand.Descriptor, out tdata))
				{
					// The descriptor is busy on another thread. The command is moved to that
					// thread's queue, so one recorder is only ever served by one thread at a time.
					if (tdata.thread.ManagedThreadId != threadData.thread.ManagedThreadId)
					{
						// add to back of queue of identified thread
						next = tdata.commandQueue.AddLast(next.Value);
						// signal that thread may wake up an process command
						tdata.waitHandle.Set();
						if (dibosConnectCommand != null)
						{
							// Keeps the map pointing at the moved node so eviction in
							// EnqueueCommand still finds it.
							dibosConnectCmds[dibosConnectCommand.Descriptor] = next;
						}
						return null;
					}
				}
				if (dibosConnectCommand != null)
				{
					dibosConnectCmds.Remove(dibosConnectCommand.Descriptor);
				}
				// Claims the descriptor for this thread. It is released in
				// PostprocessCommandExecuted only when this thread's queue is empty.
				activeCommands[dibosCommand.Descriptor] = threadData;
			}
			return next.Value;
		}

		private void PostprocessCommandExecuted(ICmd command, ThreadData threadData)
		{
			DibosCmdBase dibosCommand = command as DibosCmdBase;

			if (dibosCommand != null)
			{
				// Example: a count of 3 becomes 2, and a count of 1 removes the entry, so the map
				// holds only descriptors with pending commands.
				if (dibosNumCommands[dibosCommand.Descriptor] == 1)
				{
					dibosNumCommands.Remove(dibosCommand.Descriptor);
				}
				else
				{
					dibosNumCommands[dibosCommand.Descriptor] -= 1;
				}
				// The descriptor stays bound while this thread's queue is not empty, since those
				// commands were forwarded here for it.
				if ( threadData.commandQueue.Count == 0)
				{
					bool success = activeCommands.Remove(dibosCommand.Descriptor);
					if (!success)
					{
						logger.ErrorFormat("removing command from activeCommands {0}: failed", dibosCommand);
					}
				}
				else
				{
					if (logger.IsInfoEnabled)
					{
						logger.InfoFormat("not removing activeCommands {0}: {1} more commands in queue", dibosCommand,
												  threadData.commandQueue.Count);
						foreach (ICmd cmd in threadData.commandQueue)
						{
							DibosCmdBase dibosCmd = cmd as DibosCmdBase;
							if (dibosCmd.Descriptor != dibosCommand.Descriptor)
							{
								logger.ErrorFormat("mismatch dibos descriptor: {0} != {1}", dibosCmd.Descriptor,
														 dibosCommand.Descriptor);
							}
						}
					}
				}
			}
		}

		private void ManageThreadsCommandAdded(ICmd command)
		{
			bool createNewThread = false;
			DibosCmdBase dibosCommand = command as DibosCmdBase;
			if (dibosCommand != null)
			{
				// If every descriptor with pending commands already has an active thread, those
				// threads will pick the commands up.
				int numDisctinctDibosCommands = activeCommands.Count;

				if (dibosNumCommands.Count <= numDisctinctDibosCommands)
				{
					// nothing to do, there are sufficent threads to satisfy all ongoing dibos 
					// communication
					return;
				}
				// A new thread is started only when more descriptors have pending commands than
				// threads exist. Non-recorder commands only wake an idle thread.
				createNewThread = dibosNumCommands.Count > threads.Count;
			}
			

			if (! ReleaseIdleThread() )
			{
				// can not wake any thread
				if (createNewThread && (threads.Count < MaxThreads))
				{
					// create new thread
					ThreadData threadData = new ThreadData();
					int stackSize = StackSize;
					if( stackSize>0)
					{
						threadData.thread = new Thread(ProcessCommandQueueThreadProc, stackSize);
					}
					else
					{
						threadData.thread = new Thread(ProcessCommandQueueThreadProc);
					}
					threadData.thread.Name = "DiBosThreadPool_" + ++threadNameIdGen;
					threadData.thread.SetApartmentState(ApartmentState.MTA);
					threadData.thread.IsBackground = true;
					
					threads.Add(threadData);
					threadData.thread.Start(threadData);
				}
			}
		}

		private bool ReleaseIdleThread()
		{
			// check for idle threads
			if (idleThreads.Count == 0)
			{
				return false;
			}
			Dictionary<int, ThreadData>.Enumerator enumerator = idleThreads.GetEnumerator();
			// Wakes an arbitrary idle thread and removes it so it is not woken twice.
			enumerator.MoveNext();
			enumerator.Current.Value.waitHandle.Set();
			idleThreads.Remove(enumerator.Current.Key);
			return true;
		}

		private void CheckCommandTimeoutProc()
		{
			while (!shutDown)
			{
				try
				{
					lock (SyncObj)
					{
						CheckCommandTimeouts();
					}
				}
				catch (Exception e)
				{
					logger.Error("unhandled exception:", e);
					Thread.Sleep(5000);
				}
				// Checks run about once a second, with an extra 5 s pause after an exception.
				Thread.Sleep(1000);
			}
		}

		internal void CheckCommandTimeouts()
		{
			foreach (ThreadData threadData in threads)
			{
				// run all Cancel operations and start timeout after cancelling
				CheckCommandCancellation(threadData);
				WarnOnCommandDuration(threadData);
			}
		}

		private static void WarnOnCommandDuration(ThreadData threadData)
		{
			// After 120 s a warning is logged once per command. Commands with TimeoutMS 0 also
			// become cancellable from then on.
			int kDibosTimeoutWarningSec = 120;
			if (!threadData.timeoutWarningIssued && threadData.lastCommand != null)
			{
				if (threadData.lastExecutionStartedTime.AddSeconds(kDibosTimeoutWarningSec) < DateTime.Now)
				{
					logger.WarnFormat(
						"Command takes longer than {0} sec: Thread.Name: {1}; Command: {2} started at {3}; Queue Count: {4}.",
						(DateTime.Now - threadData.lastExecutionStartedTime).TotalSeconds,
						threadData.thread.Name,
						(threadData.lastCommand != null ? threadData.lastCommand.ToString() : "(none)"),
						(threadData.lastExecutionStartedTime).ToString(),
						threadData.commandQueue.Count);
					threadData.timeoutWarningIssued = true;
				}
			}
		}

		private static void CheckCommandCancellation(ThreadData threadData)
		{
			ICmdCancelable cancelableCmd = threadData.lastCommand as ICmdCancelable;
			int timeoutMS = (cancelableCmd != null ? cancelableCmd.TimeoutMS : 0);
			if (cancelableCmd != null && timeoutMS > 0)
			{
				if (!threadData.commandCancelled && threadData.lastExecutionStartedTime.AddMilliseconds(timeoutMS) < DateTime.Now)
				{
					logger.WarnFormat("DiBos command '{0}' timed out with {1} ms (last executed at {2}) and is going to be cancelled..",
									  threadData.lastCommand, timeoutMS,
											threadData.lastExecutionStartedTime);
					CancelState cancelResult = cancelableCmd.Cancel();
					logger.InfoFormat("DiBos command '{0}' has been cancelled with result {1}", threadData.lastCommand, cancelResult);
					// Postponed leaves the flag false, so the next check tries again.
					threadData.commandCancelled = (cancelResult != CancelState.Postponed);
				}
			}
			else if (cancelableCmd != null && timeoutMS == 0)
			{
				// if a command requests timeout == 0 (=no own timeout) it may only be cancelled after additional timeout has been issued.
				if (threadData.timeoutWarningIssued && !threadData.commandCancelled)
				{
					logger.WarnFormat("DiBos command '{0}' wich last executed at {1} will be cancelled..",
									  threadData.lastCommand, threadData.lastExecutionStartedTime);
					CancelState cancelResult = cancelableCmd.Cancel();
					logger.InfoFormat("DiBos command '{0}' has been cancelled with result {1}", threadData.lastCommand, cancelResult);
					threadData.commandCancelled = (cancelResult != CancelState.Postponed);
				}
			}
		}

		private void CheckThreadQueue(ICmd command,bool alwaysDetailed)
		{
			DibosCmdBase dibosCommand = command as DibosCmdBase;

			const int threadQueueCountInfo = 10;
			// Thresholds scale with the thread count. For example, with 4 threads a queue up to 40
			// logs at debug, 41 to 79 at info, and above 80 at warn with details.
			int threadQueueCountWarnLo = threadQueueCountInfo*threads.Count;
			int threadQueueCountWarnHi = threadQueueCountWarnLo*2;
			if (commandQueue.Count <= threadQueueCountWarnLo && !alwaysDetailed)
			{
				logger.DebugFormat("Adding command {0}, Queue count: {1}", command, commandQueue.Count);
			}
			if (commandQueue.Count > threadQueueCountWarnLo && commandQueue.Count < threadQueueCountWarnHi && !alwaysDetailed)
			{
				logger.InfoFormat("Adding command {0}, Queue count: {1}", command, commandQueue.Count);
			}

			if( (commandQueue.Count > threadQueueCountWarnHi) | alwaysDetailed)
			{
				if (!alwaysDetailed)
				{
					logger.WarnFormat("Adding command {0}, Queue count: {1}", command, commandQueue.Count);
				}
				logger.WarnFormat(
					"  # threads: {0}; # idle threads: {1}; # dibos commands registered: {2}; # active dibos commands: {3}",
					threads.Count, idleThreads.Count, dibosNumCommands.Count, activeCommands.Count);
				ThreadData threadData;
				if (dibosCommand != null && logger.IsWarnEnabled)
				{
					if (activeCommands.TryGetValue(dibosCommand.Descriptor, out threadData))
					{
						logger.WarnFormat("  specific thread: {0}; queue count: {1}. last executet command: {2} at {3}",
										  threadData.thread.Name, threadData.commandQueue.Count,
										  (threadData.lastCommand != null ? threadData.lastCommand.ToString() : "(none)"),
										  threadData.lastExecutionStartedTime.ToString());
					}
				}
			}
		}


		internal int NumThreads
		{
			get
			{
				lock (SyncObj)
				{
					return threads.Count;
				}
			}
		}

		internal int QueueLength
		{
			get
			{
				lock (SyncObj)
				{
					return commandQueue.Count;
				}
			}
		}

		internal int NumActiveCommands
		{
			get
			{
				lock (SyncObj)
				{
					return activeCommands.Count;
				}
			}
		}

		/// <summary>
		/// Busy recorders count as work even when every queue is empty.
		/// </summary>
		internal bool WorkToDo
		{
			get
			{
				lock (SyncObj)
				{
					if (commandQueue.Count>0)
					{
						return true;
					}
					if (activeCommands.Count>0)
					{
						return true;
					}

					foreach (ThreadData threadData in threads)
					{
						if (threadData.commandQueue.Count>0)
						{
							return true;
						}
					}

					return false;
				}
			}
		}
	}
}
