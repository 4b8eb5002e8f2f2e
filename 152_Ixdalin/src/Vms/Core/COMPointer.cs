using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// Encapsulates a COM object pointer.
    /// </summary>
    public class COMPointer : IDisposable
    {
        /// <summary>
        /// Used by derived classes, which set up the COM object pointer themselves.
        /// </summary>
        protected COMPointer()
        {
        }

        public COMPointer(Object comObject)
        {
            SetCOMObject(comObject);
        }

        public Boolean Disposed { get; private set; }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(Boolean disposing)
        {
            if (!Disposed)
            {
                try
                {
                    // A call with disposing false only marks the object disposed and leaves the
                    // COM object unreleased.
                    if (disposing)
                    {
                        // Dispose all dependent objects
                        ReleaseComObject();
                    }
                }
                finally
                {
                    // Set in finally so a release that throws still marks the object disposed, and
                    // a second Dispose never retries the release.
                    Disposed = true;
                }
            }
        }

        /// <summary>
        /// Returns the unencapsulated COM object.
        /// </summary>
        public Object Object
        {
            // Null after disposal.
            get { return comObject; }
        }

        protected void SetCOMObject(Object comObject)
        {
            ReleaseComObject();
            this.comObject = comObject;
        }

        private void ReleaseComObject()
        {
            if (comObject != null)
            {
                Marshal.ReleaseComObject(comObject);
                // Cleared so a later Dispose or SetCOMObject cannot release the same object twice.
                comObject = null;
            }
        }

        /// <summary>
        /// The COM object.
        /// </summary>
        private Object comObject;
    }
    /* end COMPointer class */
}
