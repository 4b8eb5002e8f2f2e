/*
 * Provides the server-side DiBos proxy and its factory. ConnectImpl obtains the database COM
 * interface using the descriptor's address and credentials, CheckConnectionImpl forwards to an
 * optional delegate, and DisconnectImpl releases that COM object. The factory reports caching as
 * off and returns a new proxy on each Create call.
 */
using System;
using System.Runtime.InteropServices;

using Ixdalin.Vms.Core.DibosManager;

using interop.commoninterfaceslib;
using interop.dbserver;
using interop.jobserver;

using log4net;

namespace Ixdalin.Vms.Server
{
    internal class DibosServerProxyServerImpl : DibosServerProxyBase
    {
        readonly static ILog logger = LogManager.GetLogger(typeof (DibosServerProxyServerImpl));

        IDatabaseInfo databaseInfo;

        internal DibosServerProxyServerImpl(DibosDescriptor desc)
            : base(desc) {}

        protected override void ConnectImpl()
        {
            databaseInfo = GetDatabaseInterface(Descriptor.NetworkAddress, Descriptor.Username, Descriptor.Password);
            // A null interface is treated as a failed connection and surfaces as an exception from
            // ConnectImpl.
            if (databaseInfo == null)
            {
                throw new NullReferenceException("got null databaseInfo");
            }
        }

        internal delegate void CheckConnectionDlgt();

        /// <summary>
        /// Optional hook; when nothing is attached, the connection check does nothing.
        /// </summary>
        internal CheckConnectionDlgt CheckConnectionEvent;

        protected override void CheckConnectionImpl()
        {
            if (CheckConnectionEvent != null)
                CheckConnectionEvent();
        }

        protected override void DisconnectImpl()
        {
            try
            {
                // Marshal.ReleaseComObject returns the remaining reference count, so the loop
                // keeps releasing until the wrapper holds none.
                while (databaseInfo != null && Marshal.ReleaseComObject(databaseInfo) > 0) {}
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("DiBos {0}: Exception while disconnecting, reason {1}", Descriptor, ex);
                }
            }
            finally
            {
                // Cleared in finally so DatabaseInfo returns null after a disconnect, even when
                // releasing threw.
                databaseInfo = null;
            }
        }

        internal ILiveImage2 LiveImage2
        {
            get { return liveImage2; }
        }
        
        internal IDatabaseInfo DatabaseInfo
        {
            get { return databaseInfo; }
        }
    }

    internal class DibosServerProxyServerImplFactory : IDibosServerProxyFactory
    {
        public DibosServerProxyBase Create(DibosDescriptor desc)
        {
            return new DibosServerProxyServerImpl(desc);
        }

        public bool AllowProxyCaching
        {
            get { return false; }
        }
    }
}
