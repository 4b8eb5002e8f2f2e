/*
 * Adapts System.ServiceProcess.ServiceController to IServiceController by forwarding each call to
 * one owned instance. Status is refreshed before every read, and the owned controller is disposed
 * once.
 */
#region Using Directives

using System;
using System.ServiceProcess;
#endregion

namespace Ixdalin.ServiceRestarter
{
    public sealed class ServiceControllerWrapper : IServiceController, IDisposable
    {
        readonly ServiceController serviceController;

        public ServiceControllerWrapper(string serviceName)
        {
            this.serviceController = new ServiceController(serviceName);
        }

        public void Start()
        {
            this.serviceController.Start();
        }

        public void Stop()
        {
            this.serviceController.Stop();
        }

        public void WaitForStatus(ServiceControllerStatus status, TimeSpan timeout)
        {
            this.serviceController.WaitForStatus(status, timeout);
        }

        public ServiceControllerStatus Status
        {
            get
            {
                // ServiceController caches Status, so without Refresh any polling through this
                // property would keep seeing the value from the first read.
                this.serviceController.Refresh();
                return this.serviceController.Status;
            }
        }

        public string Name
        {
            // Returns the display name rather than the service name given to the constructor; the
            // kill step looks processes up by DisplayName.
            get { return this.serviceController.DisplayName; }
        }

        //interface IDisposable
        private bool disposed;

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Repeated Dispose calls return early, and the flag is set in finally so it is set
            // even if disposing the controller throws.
            if (this.disposed) return;
            try
            {
                if (disposing)
                {
                    this.serviceController.Dispose();
                }
            }
            finally
            {
                this.disposed = true;
            }
        }
    }
}
