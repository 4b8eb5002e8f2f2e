using Ixdalin.Vms.Snmp.wsnmp32DLL;
using System;

namespace Ixdalin.Vms.Snmp.SnmpEngine
{
    /// <summary>
    /// Encapsulate SNMP agent session message information
    /// </summary>
    public sealed class SnmpAgentMessage : SnmpMessage, IDisposable
    {
        #region Fields

        // Indicates that this instance is disposed.
        private bool disposed;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets or sets source handle.
        /// </summary>
        /// <value>Source type.</value>
        public IntPtr SourceHandle { get; private set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SnmpAgentMessage class.
        /// </summary>
        /// <param name="sourceHandle">Snmp entity source handle.</param>
        public SnmpAgentMessage(IntPtr sourceHandle)
        {
            // The message owns this handle and frees it on Dispose or finalization, unless
            // DetachSourceHandle is called first.
            SourceHandle = sourceHandle;
        }


        #endregion Constructors

        #region Destructors

        /// <summary>
        /// Finalizes an instance of the SnmpAgentMessage class.
        /// </summary>
        ~SnmpAgentMessage()
        {
            //Reources must be freed in case when Dispose method isn't called.
            FreeUnmanagedResources();
        }

        #endregion Destructors

        #region Implemented Interfaces

        #region IDisposable

        /// <summary>
        /// Performs operations with unmanaged resources which were defined in the class.
        /// </summary>
        public void Dispose()
        {
            // Calling Dispose twice frees the handle only once.
            FreeUnmanagedResources();

            // Prevent GC calls for class destructor.
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable

        #endregion Implemented Interfaces

        #region Methods

        /// <summary>
        /// Frees source handle ownership.
        /// </summary>
        public void DetachSourceHandle()
        {
            // Zeroing the handle makes a later Dispose or finalization skip the free, so the
            // caller takes over freeing it.
            SourceHandle = IntPtr.Zero;
        }

        /// <summary>
        /// Performs operations with unmanaged resources which were defined in the class.
        /// </summary>
        private void FreeUnmanagedResources()
        {
            try
            {
                // Check that resource isn't disposed already to prevent 
                // freeing it more than 1 time.
                if (this.disposed)
                {
                    return;
                }

                FreeSourceHandle(this.SourceHandle);

                this.SourceHandle = IntPtr.Zero;
            }
            finally
            {
                // Set in finally so that every later call, from Dispose or the finalizer, returns
                // at once.
                this.disposed = true;
            }
        }

        /// <summary>
        /// A zero handle is ignored and any failure is swallowed, so Dispose and the finalizer
        /// never throw from here.
        /// </summary>
        public static void FreeSourceHandle(IntPtr sourceHandle)
        {
            try
            {
                // Free handle.
                if (sourceHandle == IntPtr.Zero)
                {
                    return;
                }

                SnmpAPI.SnmpFreeEntity(sourceHandle);
            }
            catch { }
        }
        #endregion
    }
}
