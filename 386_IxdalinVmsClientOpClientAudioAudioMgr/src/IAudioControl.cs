namespace Ixdalin.Vms.Client.OpClient.Audio.AudioMgr
{
    using System;

    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;

    /// <summary>
    /// The audio of one pane's content: switched on and off asynchronously, it reports when it is on, off or failed.
    /// </summary>
    public interface IAudioControl : IDisposable
    {
        event EventHandler Enabled;

        event EventHandler Disabled;

        /// <summary>Raised with the message to show when the audio could not be switched on.</summary>
        event EventHandler<string> Error;

        /// <summary>0.0 (silent) to 1.0.</summary>
        double Volume { set; }

        void EnableAudioAsynchronously();

        void DisableAudioAsynchronously();
    }

    /// <summary>Makes the audio control of the contents it works with.</summary>
    public interface IAudioControlFactory
    {
        bool WorksWith(ICameoContent content);

        IAudioControl Create(ICameoContent content);
    }
}
