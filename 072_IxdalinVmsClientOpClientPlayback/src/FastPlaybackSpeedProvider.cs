/*
 * Reads the configured fast playback speed and steps a PlaybackSpeed value up or down by one,
 * treating the enum as its underlying integer; all methods are static and share no state.
 */
using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.Utilities;

namespace Ixdalin.Vms.Client.OpClient.Playback.PlaybackTools
{
    public class FastPlaybackSpeedProvider
    {
        private const string InstantPlaybackFastSpeedKey = "InstantPlaybackFastSpeed";
        private const int DefaultPlaybackSpeedValue = 2;
        private const int MinPlaybackSpeedValue = 1;
        private const int MaxPlaybackSpeedValue = 5;

        public static PlaybackSpeed GetFastPlaybackSpeed()
        {
            // Starts at the minimum, so a configured value outside 1 to 5, such as 0 or 7, returns
            // 1 rather than the default of 2 that is passed to ConfigReader.
            var fastSpeed = (PlaybackSpeed) MinPlaybackSpeedValue;
            var configuredSpeed = ConfigReader.GetInt(InstantPlaybackFastSpeedKey, DefaultPlaybackSpeedValue);
            if (configuredSpeed >= MinPlaybackSpeedValue && configuredSpeed <= MaxPlaybackSpeedValue)
            {
                fastSpeed = (PlaybackSpeed) configuredSpeed;
            }

            return fastSpeed;
        }

        public static PlaybackSpeed IncreaseSpeed(PlaybackSpeed speed)
        {
            // Values of 4 and above come back unchanged, so 3 steps to 4 and 4 stays at 4.
            if ((int) speed >= 4)
            {
                return speed;
            }

            var newSpeed = (int) speed + 1;

            return (PlaybackSpeed) newSpeed;
        }

        public static PlaybackSpeed DecreaseSpeed(PlaybackSpeed speed)
        {
            // Values of -4 and below come back unchanged, so -3 steps to -4 and -4 stays.
            if ((int) speed <= -4)
            {
                return speed;
            }

            var newSpeed = (int) speed - 1;

            return (PlaybackSpeed) newSpeed;
        }
    }
}
