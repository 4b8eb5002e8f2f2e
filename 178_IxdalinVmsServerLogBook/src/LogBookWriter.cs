using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server.LogBook.Commons;
using Ixdalin.Vms.Server.LogBook.Commons.Configuration;
using Ixdalin.Vms.Server.LogBook.DataLayer.DAOs;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;

namespace Ixdalin.Vms.Server.LogBook
{
    /// <summary>
    /// This class contains our own implementation of 
    /// LogBook writer module
    /// </summary>
    public sealed class LogBookWriter : ILogBook, ILogbookAdditionalDataAttributes, IStartAware
    {
        #region Consts and Fields

        /// <summary>
        /// Maximum number of entries handed to the sink per burst.
        /// </summary>
        private const int ItemBurstLength = 5000;
        /// <summary>
        /// Threshold passed to the queue decorator, and used with countEvent.
        /// </summary>
        private const int CheckDbCount = 10000;
        /// <summary>
        /// Used twice in shutdown: once waiting for the queue to drain and once joining the thread,
        /// so shutdown can take up to about 40 seconds.
        /// </summary>
        private const int ShutdownTimeoutMillisecond = 20000;

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(LogBookWriter));
        private static readonly log4net.ILog lifeCycleLogger = log4net.LogManager.GetLogger(
            typeof(IStartAware).FullName + ".Imp");

        private readonly EventWaitHandle queueLengthOverflowEvent = new ManualResetEvent(false);
        private readonly EventWaitHandle queueLengthUnderflowEvent = new ManualResetEvent(false);
        private readonly EventWaitHandle queueSizeOverflowEvent = new ManualResetEvent(false);
        private readonly EventWaitHandle queueSizeUnderflowEvent = new ManualResetEvent(false);
        private readonly AutoResetEvent countEvent = new AutoResetEvent(false);
        private readonly IQueue<LogContainer> logQueue = null;
        private volatile bool isInit;
        private readonly object lockInit = new object();
        private volatile Thread consumerThread;
        private readonly ISystemLogger systemLogger;
        private readonly IDeleteDataAccess deleteDataAccess;
        private readonly IWriteDataAccess writeDataAccess;
        private readonly IConfigurationProvider configurationProvider;
        private readonly LogBookAutoDeletion logBookAutoDeletion;

        #region thread lyfe cycle methods

        #region internal events
        /// <summary>
        /// The control handles take slots 0 to 2 of handles. Any handle that WaitAny reports from
        /// index 3 upward is a user handle.
        /// </summary>
        private const int INTERNAL_EVENTS = 3;

        private const int SUSPEND_HANDLE_INDEX = 0;
        private const int STOP_HANDLE_INDEX = 1;
        private const int WAKEUP_HANDLE_INDEX = 2;
        private volatile int suspendTimeout = -1;

        private WaitHandle[] handles;
        private WaitHandle[] controlHandles;

        private volatile bool requestStop;
        private int suspendOnControlHandle;
        private readonly IRunnable<object> burstQueueConsumer;

        #endregion
        #endregion

        #region Constructors

        /// <summary>
        /// Production entry point. The other constructors let tests inject data access, the clock
        /// and the deletion scheduler.
        /// </summary>
        public LogBookWriter(IEventManagerLocal localEventMgr, IQueue<LogContainer> logQueue)
            : this(new SystemLogger(localEventMgr, logger), logQueue, new ConfigurationProvider(), CheckDbCount)
        {
        }

        internal LogBookWriter(ISystemLogger systemLogger, IQueue<LogContainer> logQueue, IConfigurationProvider configurationProvider, int checkDbCount)
            : this(systemLogger, logQueue, new BulkDataAccess(), new DeleteDataAccess(), new CurrentDateTimeProvider(), checkDbCount, configurationProvider)
        {

        }

        internal LogBookWriter(ISystemLogger systemLogger, IQueue<LogContainer> internalQueue, IWriteDataAccess writeDataAccess, IDeleteDataAccess deleteDataAccess, ICurrentDateTimeProvider currentDateTimeProvider, int checkDbCount, IConfigurationProvider configurationProvider)
            : this(systemLogger, internalQueue, writeDataAccess, deleteDataAccess, currentDateTimeProvider, checkDbCount, configurationProvider, null)
        {

        }

        /// <param name="notifyEventsWrittenCount">Callback to notify how many items written to database.</param>
        internal LogBookWriter(ISystemLogger systemLogger, IQueue<LogContainer> internalQueue, IWriteDataAccess writeDataAccess, IDeleteDataAccess deleteDataAccess, ICurrentDateTimeProvider currentDateTimeProvider, int checkDbCount, IConfigurationProvider configurationProvider, Action<int> notifyEventsWrittenCount)
            : this(systemLogger, internalQueue, writeDataAccess, deleteDataAccess, new LogBookAutoDeletion(deleteDataAccess, currentDateTimeProvider), checkDbCount, configurationProvider, notifyEventsWrittenCount)
        {

        }


        /// <summary>
        ///     entry point for WIN32 runnables,
        ///     we don't have any internal handles:
        ///     <list type="bullet">
        ///         <item>
        ///             <see cref="SUSPEND_HANDLE_INDEX" />
        ///         </item>
        ///         <item>
        ///             <see cref="STOP_HANDLE_INDEX" />
        ///         </item>
        ///         <item>
        ///             <see cref="WAKEUP_HANDLE_INDEX" />
        ///         </item>
        ///     </list>
        /// </summary>
        /// <param name="notifyEventsWrittenCount">Callback to notify how many items written to database.</param>
        internal LogBookWriter(ISystemLogger systemLogger, IQueue<LogContainer> internalQueue, IWriteDataAccess writeDataAccess, IDeleteDataAccess deleteDataAccess, LogBookAutoDeletion logBookAutoDeletion, int checkDbCount, IConfigurationProvider configurationProvider, Action<int> notifyEventsWrittenCount)
        {
            this.systemLogger = systemLogger;
            logQueue = InitializeQueue(internalQueue, checkDbCount, systemLogger);
            this.writeDataAccess = writeDataAccess;
            this.deleteDataAccess = deleteDataAccess;
            this.configurationProvider = configurationProvider;
            this.logBookAutoDeletion = logBookAutoDeletion;
            // The writer starts suspended. Its only user handle is the queue's NotEmpty signal,
            // which wakes the consumer loop.
            InitHandles(true, logQueue.NotEmpty);

            //can't use ItemBurstQueueConsumer without break om stopping
            //as it would be better but the DAO implemented for MySQL doesn't throw SqlException
            //as the MSSQL DAO
            burstQueueConsumer = new BurstQueueConsumer<LogContainer, Object>(
                logQueue,
                new LogContainerSink(systemLogger, writeDataAccess, deleteDataAccess, logBookAutoDeletion, configurationProvider),
                ItemBurstLength,
                1,
                2000,
                notifyEventsWrittenCount);
            logger.Info("LogBookWriter constructed");
        }

        #endregion

        #region ILogBook Members

        void IStartAware.InitializeModule()
        {
            logger.Info("LogBookWriter: InitializeModule");
            lifeCycleLogger.Info("Processing InitializeModule: Doing nothing.");
        }

        void IStartAware.ShutdownModule()
        {
            lifeCycleLogger.Info("Processing ShutdownModule...");
            if (ShutdownThreads(ShutdownTimeoutMillisecond))
            {
                lifeCycleLogger.Info("Processing ShutdownModule done.");
                return;
            }
            lifeCycleLogger.Info("Processing ShutdownModule done with delays during thread shutdown.");
        }

        void IStartAware.StopModule(StartContext context)
        {
            lifeCycleLogger.Info("Processing StopModule...");
            if (Stop())
            {
                lifeCycleLogger.Info("Processing StopModule done.");
                return;
            }
            lifeCycleLogger.Info("Processing StopModule done with errors.");
        }

        void IStartAware.StartModule(StartContext context)
        {
            logger.Info("LogBookWriter: StartModule");
            lifeCycleLogger.Info("Processing StartModule...");
            Start();
            lifeCycleLogger.Info("Processing StartModule done.");
        }

        void ILogBook.Write(LogContainer container)
        {
            // Entries written before Start, or after Stop, are dropped silently.
            if (!logbookStarted)
            {
                return;
            }

            logger.Debug("LogBook Write");
            logger.Debug(container);
            InsertIntoQueue(container);
            logger.Debug("LogBook Write completed");
        }

        #endregion

        private void InsertIntoQueue(LogContainer container)
        {
            logQueue.Push(container);
        }

        private bool logbookStarted;

        private void Start()
        {
            if (!configurationProvider.CanStartLogbook())
            {
                return;
            }

            logbookStarted = true;
            // The configuration is loaded and passed to both data access objects before the thread
            // starts or deletion is initialized, because both read CurrentConfig.
            configurationProvider.LoadConfiguration(systemLogger, true);
            deleteDataAccess.CurrentConfig = configurationProvider.Configuration;
            writeDataAccess.CurrentConfig = configurationProvider.Configuration;

            // Double-checked lock, so repeated starts create only one consumer thread. isInit is
            // volatile for the unlocked check.
            if (!isInit)
            {
                lock (lockInit)
                {
                    if (!isInit)
                    {
                        Init();
                    }
                }
            }
            systemLogger.SendSystemInfo(Resources.IDS_LOGBOOK_START);

            if (logBookAutoDeletion != null)
            {
                // This runs again on every Start, so the deletion schedule is recomputed from the
                // current configuration.
                logBookAutoDeletion.Initialize();
            }
        }

        /// <summary>
        /// Stores the connection string value for ODBC connection in the registry, so the plugins
        /// can determine the right database where the data has to be written to
        /// </summary>
        private static void WriteConnectionStringToRegistry(string connectionString)
        {
            try
            {
                using (var keyServer = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(Utilities.IxdalinRegistry.ApplicationKeyPath))
                {
                    keyServer.SetValue(
                        "LogbookConnectionString", connectionString, Microsoft.Win32.RegistryValueKind.String);
                }
            }
            catch (Exception e)
            {
                logger.Error(
                    "WriteConnectionStringToRegistry: cant write ConnectionString", 
                    e);
            }
        }

        /// <summary>
        /// The thread is never cleared on Stop, so a later Start reuses the running thread.
        /// </summary>
        private void Init()
        {
            consumerThread = new Thread(LogbookWriterQueue);
            consumerThread.Name = "LogBookWriter_WriterThread";
            consumerThread.Start();
            isInit = true;
        }

        /// <summary>
        /// Each wake-up that is not a stop runs one burst. That includes timeouts, suspend signals
        /// and a non-empty queue.
        /// </summary>
        private void LogbookWriterQueue()
        {
            while (true)
            {
                SuspensionType type = TestSuspendRequested(suspendTimeout, out _);
                if (type == SuspensionType.STOP)
                {
                    break;
                }
                burstQueueConsumer.Run(null);
            }
        }

        private bool Stop()
        {
            if(logbookStarted)
            {
                // Stop only closes the gate for new writes. The consumer thread keeps draining the
                // queue until ShutdownThreads.
                logbookStarted = false;
                systemLogger.SendSystemInfo(Resources.IDS_LOGBOOK_STOP);
            }
            return true;
        }

        private bool ShutdownThreads(int milliseconds)
        {
            if (!isInit)
            {
                return true;
            }

            bool isShutdown = true;
            //the empty event gets signaled on empty queue
            //so wait till the queue is empty for the given time 
            //otherwise loss of data 
            logQueue.Empty.WaitOne(milliseconds, true);

            //now request stop for all sub threads
            RequestStop();

            try
            {
                // If the thread does not finish within the timeout, it is aborted and the shutdown
                // is reported as delayed.
                if (!consumerThread.Join(milliseconds))
                {
                    consumerThread.Abort();
                    isShutdown = false;
                }
            }
            catch (ThreadStateException tse)
            {
                //not started thread shouldn't be stopped already regarded as shutdown finished
                logger.Debug(String.Format("Thread {0} has been joined, but had not been started", consumerThread.Name), tse);
            }
            catch (ThreadInterruptedException tie)
            {
                //thread aborted anyway, but is a hint that the thread blocks somewhere
                logger.Debug(String.Format("Thread {0} has been joined while waiting", consumerThread.Name), tie);
            }
            return isShutdown;
        }

        private IQueue<LogContainer> InitializeQueue(IQueue<LogContainer> queue, int checkDbCount, ISystemLogger sysLogger)
        {
            return new LogQueueDecorator<LogContainer>(
                queue, 
                sysLogger,
                queueLengthOverflowEvent,
                queueLengthUnderflowEvent,
                queueSizeOverflowEvent,
                queueSizeUnderflowEvent,
                checkDbCount,
                countEvent);
        }

        #region private thread life cycle methods
        /// <summary>
        ///     just set the control flags, but don't wake up the sleep state <br />
        /// </summary>
        private void RequestStop()
        {
            // Clears the control-handle mode so the next wait uses the full handles array, which
            // includes StopEvent.
            suspendOnControlHandle = 0;
            suspendTimeout = -1;

            StopEvent.Set();
            // The flag is set after the event. The loop checks it after any wake-up, so a stop
            // wins over whichever handle woke it.
            requestStop = true;
        }

        /// <summary>
        ///     doesn't wake up the sleeping state, just set the control flags <br />
        /// </summary>
        private void Resume()
        {
            suspendOnControlHandle = 0;
            SuspendEvent.Set();
        }

        private EventWaitHandle SuspendEvent
        {
            get { return (EventWaitHandle) handles[SUSPEND_HANDLE_INDEX]; }
        }

        private EventWaitHandle StopEvent
        {
            get { return (EventWaitHandle)handles[STOP_HANDLE_INDEX]; }
        }

        /// <summary>
        /// Test is the suspend request is requested.
        /// The request is detected with being suspended over one of the additional handles.
        /// This also can occur directly on start up when no suspension is have ever been active.
        /// And the second case is that the wait has timed out.
        /// </summary>
        /// <param name="timeoutMilliseconds">timeout for wait operation</param>
        /// <param name="result">
        /// the index value as it is returned from the windows WaitHandle.WaitAny method
        /// this index should be used to identify the reason of suspend request
        /// </param>
        /// <returns>
        /// indicates the requiered action change <br />
        /// <b>STOP:     </b> stop the threading loop    <br />
        /// <b>RUN:      </b> just continue the checks  <br />
        /// <b>SUSPEND:  </b> suspend the internal hadles, but proceed with the checks
        /// </returns>
        private SuspensionType TestSuspendRequested(int timeoutMilliseconds, out int result)
        {
            //the stop request has to be evaluated first, indicate by the atomic test of
            //suspend flag token (restore the state to inited (0)), the stop property is set to true
            //RequestStop - resume workers, check handle array first
            WaitHandle[] testHandles = (Interlocked.CompareExchange(ref suspendOnControlHandle, 0, 1) == 1) ? controlHandles : handles;
            result = WaitHandle.WaitAny(testHandles, timeoutMilliseconds, false);
            //consumer should stop, exit loop immediately
            if (requestStop)
            {
                return SuspensionType.STOP;
            }
            switch (result)
            {
                // the following two operation shouldn't interfere since they are executed alternatively
                case SUSPEND_HANDLE_INDEX: // the suspension flag has been set, this will not occur if the timeout elapses!
                    return SuspensionType.SUSPEND;
                case STOP_HANDLE_INDEX: // the \requestStop evaluation should match the next if clauspot even \requestStop is set too, so it wont evaulate the request stop
                    return SuspensionType.STOP;
                case WAKEUP_HANDLE_INDEX:
                    return SuspensionType.SUSPEND;
                case WaitHandle.WaitTimeout:
                    // the wait has timed out, set flags appropriately
                    Resume();
                    return SuspensionType.WAKEUP;
                default:
                    //one of the user handles has been signaled
                    //adjust result by the index of user handles
                    result -= INTERNAL_EVENTS;
                    return SuspensionType.RUN;
            }
        }

        /// <summary>
        /// Initializes the internal event array and directs all of the request to the fixed handles
        /// interaction: pls. separate the creation and configuration of suspending
        ///     (e.g. if you configure the wakeup short time trash while it is there are no jobs in the queue and the runner has been suspended it immediatly wakes up for a short time)
        /// finally do not call this methods directly if it can be avoided, since it will be removed later
        /// </summary>
        /// <param name="isSuspended"></param>
        /// <param name="additionalHandles"></param>
        private void InitHandles(bool isSuspended, params WaitHandle[] additionalHandles)
        {
            //create fixed control handles                              
            controlHandles = new WaitHandle[INTERNAL_EVENTS];
            // The suspend and stop events are manual-reset, so they stay signaled. The wakeup
            // event is auto-reset and releases a single wait.
            controlHandles[SUSPEND_HANDLE_INDEX] = new ManualResetEvent(!isSuspended);
            controlHandles[STOP_HANDLE_INDEX] = new ManualResetEvent(false);
            controlHandles[WAKEUP_HANDLE_INDEX] = new AutoResetEvent(false);

            // create concatenation of fixed and user handles
            handles = new WaitHandle[INTERNAL_EVENTS + additionalHandles.Length];
            // The control handles must come first, because the index constants and the
            // INTERNAL_EVENTS offset depend on that order.
            Array.Copy(controlHandles, handles, controlHandles.Length);
            Array.Copy(additionalHandles, 0, handles, controlHandles.Length, additionalHandles.Length);
        }
        #endregion
        #region ILogbookAdditionalDataAttributes

        /// <summary>
        /// Get additional data attributes.
        /// </summary>
        /// <returns>Additional data attributes.</returns>
        public IEnumerable<KeyValuePair<int, string>> GetAdditionalDataAttributes()
        {
            return writeDataAccess.GetAdditionalDataAttributes();
        }
        #endregion

        #endregion
    }
}
