/*
 * Switches a cameo's sound on or off through an audio control kept per content. The control is
 * created on first use by the first factory whose WorksWith accepts the content, and is reused
 * afterwards. The service subscribes to each control's events: Enabled adds the content to a set,
 * and Disabled or Error removes it. IsAudioEnabled reads that set, so it reflects completed
 * asynchronous changes, not pending requests.
 */
namespace Ixdalin.Vms.Client.OpClient.Audio.AudioController
{
    using System.Collections.Generic;
    using System.Linq;

    using Ixdalin.Vms.Client.OpClient.Audio.AudioMgr;
    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;

    /// <summary>
    /// Holds one audio control per pane content, made by the first factory that works with the content; the sound counts
    /// as on from the control's Enabled until its Disabled or Error.
    /// </summary>
    public class AudioService : IAudioService
    {
        private readonly IEnumerable<IAudioControlFactory> factories;

        /// <summary>
        /// Entries are never removed, so a content keeps its control for the service's lifetime.
        /// </summary>
        private readonly Dictionary<ICameoContent, IAudioControl> controls = new Dictionary<ICameoContent, IAudioControl>();

        /// <summary>
        /// Guarded by its own lock, because the asynchronous controls' events update it.
        /// </summary>
        private readonly HashSet<ICameoContent> enabled = new HashSet<ICameoContent>();

        public AudioService(IEnumerable<IAudioControlFactory> factories)
        {
            this.factories = factories;
        }

        public void TurnAudioOn(ICameo cameo)
        {
            // A null content, or a content no factory accepts, does nothing.
            GetControl(cameo.Content)?.EnableAudioAsynchronously();
        }

        public void TurnAudioOff(ICameo cameo)
        {
            GetControl(cameo.Content)?.DisableAudioAsynchronously();
        }

        public bool IsAudioEnabled(ICameo cameo)
        {
            lock (enabled)
            {
                // Stays false after TurnAudioOn until the control raises Enabled.
                return cameo.Content != null && enabled.Contains(cameo.Content);
            }
        }

        private IAudioControl GetControl(ICameoContent content)
        {
            if (content == null)
            {
                return null;
            }
            if (!controls.TryGetValue(content, out IAudioControl control))
            {
                // Factory order decides which factory wins when several accept the content.
                IAudioControlFactory factory = factories.FirstOrDefault(f => f.WorksWith(content));
                if (factory == null)
                {
                    // Nothing is cached on failure, so every later call asks the factories again.
                    return null;
                }
                control = factory.Create(content);
                // The handlers capture content, so a control's events always update the entry of
                // the content it was made for.
                control.Enabled += (sender, e) => SetEnabled(content, true);
                control.Disabled += (sender, e) => SetEnabled(content, false);
                control.Error += (sender, message) => SetEnabled(content, false);
                controls[content] = control;
            }
            return control;
        }

        private void SetEnabled(ICameoContent content, bool on)
        {
            lock (enabled)
            {
                if (on)
                {
                    enabled.Add(content);
                }
                else
                {
                    enabled.Remove(content);
                }
            }
        }
    }
}
