/*
 * Gives every audio control one set of Enabled, Disabled and Error events, which are raised only
 * through the protected On methods, plus a disposed flag. Subclasses implement the volume and the
 * asynchronous enable and disable calls, and report the outcome through those methods.
 * AudioService relies on these events to know whether the sound is on.
 */
namespace Ixdalin.Vms.Client.OpClient.Audio.AudioMgr
{
    using System;

    /// <summary>
    /// Base of the audio controls: raises their state changes and holds their disposed state.
    /// </summary>
    public abstract class AudioControlBase : IAudioControl
    {
        public event EventHandler Enabled;

        public event EventHandler Disabled;

        public event EventHandler<string> Error;

        public abstract double Volume { set; }

        protected bool IsDisposed { get; private set; }

        public abstract void EnableAudioAsynchronously();

        public abstract void DisableAudioAsynchronously();

        protected void OnEnabled()
        {
            Enabled?.Invoke(this, EventArgs.Empty);
        }

        protected void OnDisabled()
        {
            Disabled?.Invoke(this, EventArgs.Empty);
        }

        protected void OnError(string message)
        {
            Error?.Invoke(this, message);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Sets the flag for both disposing and finalizer calls, so overrides must call the
            // base method for IsDisposed to become true.
            IsDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppression only matters for a subclass that declares a finalizer.
            GC.SuppressFinalize(this);
        }
    }
}
