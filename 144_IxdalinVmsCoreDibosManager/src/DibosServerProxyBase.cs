using Ixdalin.Diagnostics;
using Ixdalin.Utilities;
using Ixdalin.Vms.Dvs.Dibos;
using log4net;
using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Ixdalin.Vms.Core.DibosManager
{
    /// <summary>
    /// The numeric values do not follow declaration order: Connected is 0, so a default-initialized
    /// field reads as Connected, while the proxy itself starts in ConnectionLoss.
    /// </summary>
    public enum ConnectionState
    {
        /// <summary>
        /// the server is disconnected
        /// </summary>
        Disconnected = 1,
        /// <summary>
        /// the server is trying to connect but isn't connected yet
        /// </summary>
        Pending = 2,
        /// <summary>
        /// Server is connected (and was not disconnected after that)
        /// </summary>
        Connected = 0,
        /// <summary>
        /// Server has lost it's connection and wasn't reconnected yet
        /// </summary>
        ConnectionLoss = 3,
        // The name the manager's commands use for a connected server.
        Active = Connected,
    }

    /// <summary>
    /// The DibosServerProxy is a wrapper around the Dibos interfaces ILiveImage2 and IArchiveViewer2.
    /// 
    /// The instatiation of this wrapper remotely connects to the given Dibos system. Both the creation 
    /// of that wrapper and the communication with the underlying Dibos COM interfaces can block and communication
    /// may timeout if the dedicated station is not available.
    /// 
    /// If any of these interfaces are disconnected, this wrapper will automatically try to reconnect again. 
    /// This class is threadsafe.
    /// </summary>
    public abstract class DibosServerProxyBase
    {
        /// <summary>
        /// Shared by all proxies; every message carries the descriptor or network address so lines
        /// from different stations can be told apart.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(DibosServerProxyBase));
        
        /// <summary>
        /// use this to synchronize thread access
        /// </summary>
        private readonly object syncObj = new object();
        
        /// <summary>
        /// the constructor parameters of this wrapper
        /// </summary>
        protected readonly DibosDescriptor descriptor;

        /// <summary>
        /// Interface object to the STATION_LIVE-Station
        /// </summary>
        protected interop.jobserver.ILiveImage2 liveImage2;

        /// <summary>
        /// Interface object to the STATION_ARCHIV-Station
        /// </summary>
        private interop.dbserver.IArchiveViewer2 archiveViewer2;

        /// <summary>
        /// Interface object to camera movement.
        /// </summary>
        private interop.DomeCameraUnit.IDomeCameraManager domeCameraManager;

        /// <summary>
        /// The DiBos server's version number
        /// If null, it means that version information is not available or invalid
        /// </summary>
        protected Version dibosVersion;

        /// <summary>
        /// current connection state
        /// </summary>
        private volatile ConnectionState connectionState = ConnectionState.ConnectionLoss;

        /// <summary>
        /// Flag for the connection warning to display only once
        /// </summary>
        private bool connWarningSent = false;

        /// <summary>
        /// Indicating whether the connection was ok (i.e. "connected") at the last method invocatino.
        /// This flag will only be used to detect connection changes to log an according status message. 
        /// </summary>
        private volatile bool connectedAtLastCheck = true;

        /// <summary>
        /// the last time someone tried to reconnect 
        /// after a disconnect or a connection loss
        /// </summary>
        private DateTime timeOfLastDisconnectCall = DateTime.MinValue;

        /// <summary>
        /// the last time a connection check has failed
        /// </summary>
        private DateTime timeOfConnectionLoss = DateTime.MinValue;

        /// <summary>
        /// set when OnReset() was called
        /// </summary>
        private volatile bool receivedLiveImage2OnReset = false;
        

        /// <summary>
        /// the timeout that needs to pass before the
        /// next try to reconnect may be triggered
        /// </summary>
        private TimeSpan currentReconnectionTimeout = TimeSpan.MinValue;

        /// <summary>
        /// Created once per proxy and reused across reconnects, so the reset handler wired in the
        /// constructor stays attached for the proxy's whole lifetime.
        /// </summary>
        private LiveImage2Events liveImage2Events = new LiveImage2Events();

        
        protected DibosServerProxyBase(DibosDescriptor descriptor)
        {
            this.descriptor = descriptor;
            // Subscribed before any connection exists, so a reset raised right after
            // RegisterEventInterface in Connect is not missed.
            liveImage2Events.LiveEventHandler += LiveImage2OnReset;
        }

        /// <summary>
        /// check if the reconnect timeout has elapsed
        /// </summary>
        /// <returns></returns>
        private bool ReconnectTimeoutElapsed()
        {
            // MinValue means no disconnect has happened yet, so the first connect attempt is never
            // postponed.
            if (timeOfLastDisconnectCall.Equals(DateTime.MinValue)) return true;
            // Example: a disconnect at 10:00:00 with a 30 s timeout allows the next attempt from
            // 10:00:30 onward; a zero timeout allows it at once.
            if (timeOfLastDisconnectCall + currentReconnectionTimeout <= DateTime.Now) return true;
            return false;
        }

        /// <summary>
        /// The ArchiveViewer2 is the operative interface to retrieve archive viewer data.
        /// </summary>
        protected interop.dbserver.IArchiveViewer2 ArchiveViewer2
        {
            get
            {
                // Lazily connected on first use and cleared by Disconnect, so the first access
                // after a reconnect opens a fresh archive interface and can block or throw.
                if (archiveViewer2 == null) archiveViewer2 = GetArchiveInterface(Descriptor.NetworkAddress, Descriptor.Username, Descriptor.Password);
                return archiveViewer2;
            }
        }

        protected interop.DomeCameraUnit.IDomeCameraManager DomeCameraManager
        {
            get
            {
                // Also created lazily and cleared by Disconnect, so the first access after a
                // reconnect opens a fresh interface.
                if (domeCameraManager == null) domeCameraManager = GetDomeCameraUnitInterface(Descriptor.NetworkAddress, Descriptor.Username, Descriptor.Password);
                return domeCameraManager;
            }
        }

        /// <summary>
        /// Connect to the server
        /// </summary>
        internal ConnectionState Connect()
        {
            const int Stage_GetDibosVersion = 1;
            const int Stage_GetLiveInterface = Stage_GetDibosVersion + 1;
            const int Stage_RegisterEventInterface = Stage_GetLiveInterface + 1;
            const int Stage_VirtualConnectImpl = Stage_RegisterEventInterface + 1;

            // Unlocked fast path; only ConnectionLoss proceeds. An explicit Disconnect() leaves
            // the proxy Disconnected, and Connect then never reconnects it.
            if (ConnectionStatus == ConnectionState.Pending ||
                ConnectionStatus == ConnectionState.Connected ||
                ConnectionStatus == ConnectionState.Disconnected)
            {
                return ConnectionStatus;
            }
            lock (syncObj)
            {
                // Re-checked under the lock because another thread may have connected or started
                // connecting since the first check.
                if (ConnectionStatus == ConnectionState.Pending ||
                    ConnectionStatus == ConnectionState.Connected ||
                    ConnectionStatus == ConnectionState.Disconnected)
                {
                    return ConnectionStatus;
                }
                // Throttles reconnects after a failure, reset or lost connection; the state stays
                // ConnectionLoss so a later call can try again.
                if (!ReconnectTimeoutElapsed())
                {
                    if (logger.IsDebugEnabled) logger.DebugFormat("DiBos {0}: Reconnection was postponed", descriptor);
                    return ConnectionStatus;
                }
                // Set before the blocking COM calls so concurrent callers return Pending from the
                // fast path instead of waiting on the lock.
                connectionState = ConnectionState.Pending;
                if (logger.IsDebugEnabled) logger.DebugFormat("DiBos {0}: Connecting process started", descriptor);

                // invalidate existing version information if it is too old
                if (dibosVersion != null && !timeOfConnectionLoss.Equals(DateTime.MinValue) && (DateTime.Now - timeOfConnectionLoss) >= Timeout.VersionInfoExpiry)
                {
                    // Version data is only trusted while the outage is shorter than
                    // VersionInfoExpiry, since the station may have been upgraded meanwhile.
                    dibosVersion = null;
                    logger.InfoFormat("DiBos {0} : Discarded expired version information",
                        descriptor.NetworkAddress);
                }

                // connectStage is logged on failure to show which step threw: 1 version, 2 live
                // interface, 3 event registration, 4 ConnectImpl.
                int connectStage = Stage_GetDibosVersion;
                try
                {
                    // Query DiBos version only if we don't have any version information yet (or we discarded it due to age)
                    if (null == dibosVersion)
                    {
                        // A null version is not fatal; GetLiveInterface then falls back to
                        // requesting the older interface.
                        dibosVersion = GetDibosVersion(descriptor.NetworkAddress, descriptor.Username, descriptor.Password);
                        if (dibosVersion != null)
                        {
                            logger.InfoFormat("DiBos {0}: version is {1}.{2}.{3}.{4}",
                             descriptor.NetworkAddress, dibosVersion.Major, dibosVersion.Minor, dibosVersion.Revision, dibosVersion.Build);
                        }
                        else
                        {
                            logger.WarnFormat("DiBos {0}: Could not retrieve version information (maybe a DiBos 8.0?))",
                                descriptor.NetworkAddress); // because this failed doesn't neccessarily mean that the whole connection attempt failed
                        }
                    }

                    connectStage++;
                    liveImage2 = GetLiveInterface(descriptor.NetworkAddress, descriptor.Username, descriptor.Password, dibosVersion);
                    connectStage++;
                    liveImage2.RegisterEventInterface(liveImage2Events);
                    connectStage++;
                    // Runs last so a subclass failure here still rolls back the live interface
                    // through Disconnect in the catch block.
                    ConnectImpl();

                    // Cleared only on success, so version expiry is measured from the first loss
                    // across consecutive failed attempts.
                    timeOfConnectionLoss = DateTime.MinValue;
            
                    currentReconnectionTimeout = TimeSpan.MinValue;
                    connectionState = ConnectionState.Connected;
                    connectedAtLastCheck = true;
                    connWarningSent = false;
                    logger.InfoFormat("DiBos {0} has connected", descriptor);
                }
                catch (Exception ex)
                {
                    // Expected connection errors warn once per outage and then go to debug, so an
                    // unreachable station does not flood the log; connWarningSent resets on
                    // success.
                    if (ex is COMException || ex is DibosConnectionErrorException)
                    {
                        const string message = "DiBos {0}: Unable to connect (stage={1}), connection attempt failed with error: {2} ";
                        if (!connWarningSent)
                        {
                            connWarningSent = true;
                            logger.WarnFormat(message, Descriptor, connectStage, ex.Message);
                        }
                        else
                        {
                            logger.DebugFormat(message, Descriptor, connectStage, ex.Message);
                        }
                    }
                    else
                    {
                        logger.ErrorFormat("DiBos {0}: Exception while connecting to DiBos (stage={1}): {2}", Descriptor, connectStage, ex);
                    }

                    // Releases whatever was obtained before the failure and sets ConnectionLoss
                    // with the retry delay, so the next attempt waits RetryAfterFailedConnect.
                    Disconnect(Timeout.RetryAfterFailedConnect, ConnectionState.ConnectionLoss);
                    if (logger.IsDebugEnabled) logger.DebugFormat("DiBos {0} disconnected.", descriptor);
                }
            }

            return ConnectionStatus;
        }

        #region Object members
        /// <summary>
        /// Proxies are equal exactly when their descriptors are equal, independent of connection
        /// state; GetHashCode follows the same rule.
        /// </summary>
        public override bool Equals(object obj)
        {
            DibosServerProxyBase other = obj as DibosServerProxyBase;
            if (other == null) return false;
            return Descriptor.Equals(other.Descriptor);
        }

        public override int GetHashCode()
        {
            return Descriptor.GetHashCode();
        }
        #endregion Object members

        #region Static methods to retrieve interface objects

        /// <summary>
        /// Try to determine the DiBos version
        /// </summary>
        protected static Version GetDibosVersion(string station, string user, string password)
        {
            Version version = null;
            var versionMgr = GetVersionMgrInterface(station, user, password);
            interop.connectionserver.IVersionInfo versionInfo = null;
            if (versionMgr != null)
            {
                versionInfo = versionMgr.VersionInfo;
            }
            if (versionInfo != null)
            {
                version = new Version(versionInfo.MajorPart,
                    versionInfo.MinorPart, versionInfo.BuildPart, versionInfo.SubminorPart);
            }
            return version;
        }

        protected static interop.connectionserver.IVersionMgr GetVersionMgrInterface(string station, string user, string password)
        {
            object MgrObj = GetInterface(typeof(interop.connectionserver.IVersionMgr), station, user, password);
            interop.connectionserver.IVersionMgr versionMgr = (MgrObj as interop.connectionserver.IVersionMgr);

            return versionMgr;
        }

        protected static interop.jobserver.ILiveImage2 GetLiveInterface(string station, string user, string password, Version dibosVersion)
        {
            // A null version is treated like an old station. Example: 8.4.2 takes this branch,
            // while 8.4.3 and 9.0 take the else branch.
            if (null == dibosVersion || (dibosVersion.Major == 8 && (dibosVersion.Minor < 4 || (dibosVersion.Minor == 4 && dibosVersion.Revision < 3))))
            {
                // if for now we assume that DiBos version is below 8.4.3, we request a ILiveImage instead of ILiveImage2
                // otherwise, GetVideoCtrl() in function Connect() will fail.
                object liveObj = GetInterfaceWithException(typeof(interop.jobserver.ILiveImage2), station, user, password);
                return liveObj as interop.jobserver.ILiveImage2;
            }
            else
            {
                // DiBos 8.4.3 and later support interface ILiveImage4.
                object liveObj = GetInterfaceWithException(typeof(interop.jobserver.ILiveImage4), station, user, password);
                // Returned as ILiveImage2, so the ILiveImage4 object must also implement
                // ILiveImage2 or the cast yields null.
                return liveObj as interop.jobserver.ILiveImage2;
            }
        }

        protected static interop.DomeCameraUnit.IDomeCameraManager GetDomeCameraUnitInterface(string station, string user, string password)
        {
            object domeObj = GetInterfaceWithException(typeof(interop.DomeCameraUnit.IDomeCameraManager), station, user, password);
            interop.DomeCameraUnit.IDomeCameraManager domeMgr = (domeObj as interop.DomeCameraUnit.IDomeCameraManager);
            return domeMgr;
        }
        
        protected static interop.dbserver.IArchiveViewer2 GetArchiveInterface(string station, string user, string password)
        {
            object archiveObj = GetInterfaceWithException(typeof(interop.dbserver.IArchiveViewer2), station, user, password);
            interop.dbserver.IArchiveViewer2 archiveViewer2 = (archiveObj as interop.dbserver.IArchiveViewer2);

            return archiveViewer2;
        }

        protected static interop.dbserver.IDatabaseInfo GetDatabaseInterface(string station, string user, string password)
        {
            object databaseInfoObj = GetInterfaceWithException(typeof(interop.dbserver.IDatabaseInfo), station, user, password);
            interop.dbserver.IDatabaseInfo databaseInfo = (databaseInfoObj as interop.dbserver.IDatabaseInfo);

            return databaseInfo;
        }

        private static object GetInterfaceWithException(Type interfaceType, string station, string user, string password)
        {
            object iface = GetInterface(interfaceType, station, user, password);

            if (iface == null)
            {
                // Turns a null result into an exception, so Connect's catch sees the failure and
                // records the stage.
                string message = string.Format("ConnectionMgr.GetInterface({0}, ...) at DiBos system '{1}' returned NULL.", interfaceType.ToString(), station);
                throw new ApplicationException(message);
            }

            return iface;
        }

        private static object GetInterface(Type interfaceType, string station, string user, string password)
        {
            // get the GUID for that interface
            GuidAttribute guidAttribute = (GuidAttribute)Attribute.GetCustomAttribute(interfaceType, typeof(GuidAttribute));
            // The interface is requested by the IID from its interop GuidAttribute; a type without
            // that attribute fails here with a NullReferenceException.
            Guid iid_Interface = new Guid(guidAttribute.Value);
            object iface;
            // Post-decrement: the loop runs for 3, 2, 1 and 0 left, so up to four calls with a 100
            // ms sleep after each failure, roughly 400 ms in all.
            int triesLeft = 3;
            do
            {
                iface = ConnectionMgr.GetInterface(iid_Interface, station, user, password);
                if (iface != null)
                {
                    return iface;
                }

                // wait a short moment before trying to get the interface again
                Thread.Sleep(100);
            } while (triesLeft-- > 0);

            return null;
        }

        #endregion Static methods to retrieve interface objects

        /// <summary>
        /// Check if the connection to the server is still valid
        /// </summary>
        /// <param name="stateChangedSinceLastCheck">outputs if the connection is as bad/good as at 
        /// the last check or if it has changed</param>
        internal bool CheckConnection2(out bool stateChangedSinceLastCheck)
        {
            bool isConnected = CheckConnection();
            // True only on a transition, either connected to failed or failed to connected, so
            // callers log each status change once.
            stateChangedSinceLastCheck = isConnected != connectedAtLastCheck;
            connectedAtLastCheck = isConnected;
            return isConnected;
        }

        /// <summary>
        /// Check if the connection to the server is still valid
        /// </summary>
        internal bool CheckConnection()
        {
            // Unlocked fast exit; a proxy that is not Connected never touches COM here.
            if (connectionState != ConnectionState.Connected)
            {
                return false;
            }

            lock (syncObj)
            {
                if (connectionState != ConnectionState.Connected)
                {
                    if (logger.IsDebugEnabled) logger.DebugFormat("DiBos {0}: CheckConnection() returns false because connectionState != Connected.", descriptor);
                    return false;
                }

                if (liveImage2 == null)
                {
                    if (logger.IsDebugEnabled) logger.DebugFormat("DiBos {0}: CheckConnection() returns false because ILiveImage2 is null.", descriptor);
                    return false;
                }

                if (logger.IsDebugEnabled) logger.DebugFormat("DiBos {0}: Checking connection", descriptor);
                try
                {
                    // This is a blocking COM round trip made while holding syncObj, so other
                    // callers on this proxy wait for it to finish.
                    liveImage2.CheckConnection();
                    if (logger.IsDebugEnabled) logger.DebugFormat("DiBos {0}: Connection checked", descriptor);
                    CheckConnectionImpl();
                    return true;
                }
                catch (Exception ex)
                {
                    if (ex is COMException)
                    {
                        logger.ErrorFormat("DiBos {0}: CheckConnection failed with error: {1} ", Descriptor, ex.Message);
                    }
                    else
                    {
                        logger.ErrorFormat("DiBos {0}: CheckConnection failed with reason:\r\n{1}", descriptor, ExceptionString.GetExceptionString(ex));
                    }
                    // Marks the start of the outage; Connect uses it to decide whether the cached
                    // version has expired.
                    timeOfConnectionLoss = DateTime.Now;
                    Disconnect(Timeout.ConnectionLostReconnect, ConnectionState.ConnectionLoss);

                    return false;
                }
            }
        }

        protected object SyncObj
        {
            get
            {
                return syncObj;
            }
        }

        protected internal DibosDescriptor Descriptor
        {
            get
            {
                return descriptor;
            }
        }

        internal ConnectionState ConnectionStatus
        {
            get
            {
                return connectionState;
            }
        }


        /// <summary>
        /// has the DibosServer been reset by an administrator? (this happens also after connecting to DiBos 4.2.6)
        /// </summary>
        internal bool GotResetEventFromRealDibos(bool resetFlag)
        {
            // Read-and-optionally-clear: passing true consumes the flag, so only one caller
            // observes each reset.
            bool retVal = receivedLiveImage2OnReset;
            if (resetFlag)
            {
                receivedLiveImage2OnReset = false;
            }
            return retVal;
        }

        /// <summary>
        /// This method will be called after CheckConnection() successfully establishes basic connection 
        /// in order to perform additional checks pertaining to proxy specialization.
        /// </summary>
        protected virtual void CheckConnectionImpl(){}

        /// <summary>
        /// This method will be called after Connect() successfully establishes "general-purpose" connection 
        /// in order to perform additional connection tasks pertaining to proxy specialization.
        /// </summary>
        protected virtual void ConnectImpl(){}

        /// <summary>
        /// This method will be called after a disconnect has been executed in order to perform additional 
        /// cleanup tasks pertaining to proxy specialization.
        /// </summary>
        protected virtual void DisconnectImpl(){}


        public LiveImage2Events LiveImage2Events
        {
            get
            {
                return liveImage2Events;
            }
        }

        /// <summary>
        /// Raised through the COM event sink. It takes syncObj, so it waits while a Connect or
        /// CheckConnection holds the lock.
        /// </summary>
        private void LiveImage2OnReset()
        {
            lock (syncObj)
            {
                receivedLiveImage2OnReset = true;
                logger.ErrorFormat("DiBos {0}: DiBos has been reset, disconnecting from Dibos", Descriptor);
                Disconnect(Timeout.ResetReconnect, ConnectionState.ConnectionLoss);
            }
        }

        /// <summary>
        /// If the connection with DiBos is lost (e.g. because a DiBos IP resource was 
        /// switched to another node in a cluster) and the underlying COM objects are called again
        /// without releasing them first, this will lead to .NET runtime exceptions that can not be caught an cause VMS crashes.
        /// 
        /// The release call is suppressed by turning off this configuration setting. Otherwise it will be on by default,
        /// because that is the regular behaviour.
        /// </summary>
        internal bool ReleaseRessourcesOnConnectionLoss
        {
            get
            {
                // Read on each access, so a config file change takes effect at the next disconnect
                // without a restart.
                return UpdatedAppSettings.AppSettings.GetBool("DiBosReleaseRessourcesIfConnectionLoss", defaultValue: true);
            }
        }


        /// <summary>
        /// Disconnect from the server
        /// </summary>
        /// <param name="reconnectiontimeOut"></param>
        /// <param name="newState"></param>
        private void Disconnect(TimeSpan reconnectiontimeOut, ConnectionState newState)
        {
            // Uses the same object as syncObj, so calls from Connect, CheckConnection and the
            // reset handler re-enter the lock they already hold.
            lock (SyncObj)
            {
                // These stamps feed ReconnectTimeoutElapsed. A user Disconnect passes zero, but
                // its Disconnected state is rejected by Connect anyway.
                timeOfLastDisconnectCall = DateTime.Now;
                currentReconnectionTimeout = reconnectiontimeOut;

                // release all objects
                bool releaseRessources = ReleaseRessourcesOnConnectionLoss || !(newState == ConnectionState.ConnectionLoss);
                if (releaseRessources)
                {
                    try
                    {
                        if (liveImage2 != null)
                        {
                            liveImage2.UnregisterEventInterface(this.LiveImage2Events);
                        }
                    }
                    catch (Exception ex)
                    {
                        if (logger.IsDebugEnabled) logger.DebugFormat("DiBos {0}: Exception while releasing liveImage2 (UnregisterEventInterface): {1}",
                                        descriptor, ex.Message);
                    }

                    try
                    {
                        // Loops until the runtime wrapper's reference count reaches zero, so every
                        // reference held by this process is dropped, not just one.
                        while (liveImage2 != null && Marshal.ReleaseComObject(liveImage2) > 0) { }
                        if (logger.IsDebugEnabled) logger.DebugFormat("DiBos {0}: ReleaseComObject liveImage2 done", descriptor);
                    }
                    catch (Exception ex)
                    {
                        logger.ErrorFormat("DiBos {0}: Exception while releasing liveImage2: {1}",
                                        descriptor, ex.Message);
                    }

                    try
                    {
                        while (archiveViewer2 != null && Marshal.ReleaseComObject(archiveViewer2) > 0) { }
                        if (logger.IsDebugEnabled) logger.DebugFormat("DiBos {0}: ReleaseComObject archiveViewer2 done", descriptor);
                    }
                    catch (Exception ex)
                    {
                        logger.ErrorFormat("DiBos {0}: Exception while releasing archiveViewer2: {1}",
                                        descriptor, ex.Message);
                    }

                    try
                    {
                        while (domeCameraManager != null && Marshal.ReleaseComObject(domeCameraManager) > 0) { }
                        if (logger.IsDebugEnabled) logger.DebugFormat("DiBos {0}: ReleaseComObject domeCameraManager done", descriptor);
                    }
                    catch (Exception ex)
                    {
                        logger.ErrorFormat("DiBos {0}: Exception while releasing domeCameraManager: {1}",
                                        descriptor, ex.Message);
                    }
                }
                else
                {
                    if (logger.IsDebugEnabled) logger.DebugFormat("DiBos {0}: Skipping releasing of ressources", descriptor);
                }

                // regardless of leaking COM objects or not: set to null
                liveImage2 = null;
                archiveViewer2 = null;
                domeCameraManager = null;

                // object specific cleanup:
                DisconnectImpl();

                // Set last so no reader of the volatile state sees the new state while the
                // interfaces are still being torn down.
                connectionState = newState;
            }
        }

        public void Disconnect()
        {
            Disconnect(TimeSpan.Zero, ConnectionState.Disconnected);
        }

        /// <summary>
        /// Worker routine to search the archive viewer for a given camera ID. This method is also used by the archive trap.
        /// Afterwards, no lock to Archive2Viewer2 is hold. This is the reason for the methods static signature, to not omit
        /// ambiguity.
        /// </summary>
        private static ArchiveItem GetArchives(interop.dbserver.IArchiveViewer2 archiveViewer2, long dibosCameraId)
        {
            ArchiveItem itemToReturn = null;
            object archivecol;
            archiveViewer2.GetArchives(out archivecol);

            object[,] archiveArray = (object[,])archivecol;

            // Column 0 holds an interface GUID, column 1 an info object and column 3 an archive
            // object. Matching rows keep both for the returned item; if several rows match, the
            // last one wins.
            for (int i = archiveArray.GetLowerBound(0); i <= archiveArray.GetUpperBound(0); i++)
            {
                object guid = archiveArray[i, 0];
                Guid thisGuid;
                thisGuid = new Guid(guid.ToString());

                // This value is the same on every iteration; computing it inside the loop has no
                // effect on the result.
                GuidAttribute gaIArchiveInfo = (GuidAttribute)Attribute.GetCustomAttribute(typeof(interop.dbserver.IArchiveInfo), typeof(GuidAttribute));
                Guid iidIArchiveInfo = new Guid(gaIArchiveInfo.Value);
                if (thisGuid == iidIArchiveInfo)
                {
                    interop.dbserver.IArchiveInfo archiveItem;
                    interop.dbserver.IArchive archive;
                    archiveItem = (interop.dbserver.IArchiveInfo)archiveArray[i, 1];
                    archive = (interop.dbserver.IArchive)archiveArray[i, 3];
                    if (archiveItem.CameraID == dibosCameraId)
                    {
                        itemToReturn = new ArchiveItem(archive, archiveItem);
                    }
                }
                else
                {
                    // Rows of another type are released at once. Matching rows whose camera
                    // differs are neither released nor returned.
                    while (Marshal.ReleaseComObject(archiveArray[i, 1]) > 0) { }
                    while (Marshal.ReleaseComObject(archiveArray[i, 3]) > 0) { }
                }
            }

            return itemToReturn;
        }

        public ArchiveItem GetArchiveItemByDibosId(long dibosCameraId)
        {
            interop.dbserver.IArchiveViewer2 av2;
            // Only the interface reference is taken under the lock. The enumeration below runs
            // unlocked and can race with a concurrent Disconnect releasing av2.
            lock (SyncObj)
            {
                if (this.ConnectionStatus != ConnectionState.Connected) return null;
                av2 = ArchiveViewer2;
            }
            try
            {
                if (av2 != null)
                {
                    ArchiveItem itemToReturn = GetArchives(av2, dibosCameraId);
                    return itemToReturn;
                }
                return null;
            }
            catch (Exception) { return null; }
        }

        internal void DisposeVideoCtrlProxy(VideoCtrlProxy videoCtrl)
        {
            // After a connection loss the control is not really released, matching the setting
            // that prevents calls on dead COM objects.
            bool doRealRelease = !(connectionState == ConnectionState.ConnectionLoss);
            DibosServerManager.DisposeVideoCtrlProxy(Descriptor, videoCtrl, doRealRelease);
        }
    }
}
