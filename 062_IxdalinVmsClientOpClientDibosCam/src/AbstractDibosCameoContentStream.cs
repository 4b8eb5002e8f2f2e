using System;
using System.Threading;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;

namespace Ixdalin.Vms.Client.OpClient.Dibos.CameoContent
{
    /// <summary>
    /// How far a DIBOS stream got: its live item or archive is not asked for yet, at hand, not to be had, or let go.
    /// </summary>
    public enum DibosStreamAvailability
    {
        Unknown,
        Available,
        NotAvailable,
        Disposed
    }

    /// <summary>
    /// Base of the DIBOS live and archive streams: the name shown, a number telling the stream apart in the log, the
    /// availability guarded by SyncRoot and the ticket of the server proxy request.
    /// </summary>
    public abstract class AbstractDibosCameoContentStream : IVideoCameoContentStream, IDisposable
    {
        private static int lastObjID;

        protected int dibosServerProxyTicketID;

        protected AbstractDibosCameoContentStream(string displayName)
        {
            DisplayName = displayName;
            objID = Interlocked.Increment(ref lastObjID);
        }

        public string DisplayName { get; }

        public int objID { get; }

        public DibosStreamAvailability Availability { get; protected set; } = DibosStreamAvailability.Unknown;

#pragma warning disable CS0067 // a DiBos stream's availability is read from Availability by its content; nothing raises these
        public event EventHandler<StreamAvailableEventArgs> Available;

        public event EventHandler<StreamNotAvailableEventArgs> NotAvailable;
#pragma warning restore CS0067

        protected object SyncRoot { get; } = new object();

        protected bool IsDisposed { get; private set; }

        protected virtual void Dispose(bool disposing)
        {
            IsDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
