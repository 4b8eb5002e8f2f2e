// Stand-in for Ixdalin.QuartzLib (DirectShow sound playback): a played file is "playing" for the length its WAV
// header gives, at the volume set; nothing is sent to a sound device.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Ixdalin.QuartzLib
{
    public enum AudioState
    {
        Stopped,
        Playing,
    }

    public static class AudioPlayer
    {
        /// <summary>Starts playing the file at the volume (0-100).</summary>
        public static Audio Play(string filePath, int volume)
        {
            var audio = new Audio(filePath);
            audio.Volume(volume);
            audio.Start();
            return audio;
        }
    }

    public class Audio
    {
        private readonly Stopwatch clock = new Stopwatch();
        private bool stopped;
        private int volume;

        internal Audio(string filePath)
        {
            Duration = ReadWaveDuration(filePath);
        }

        /// <summary>Length of the sound in seconds.</summary>
        public double Duration { get; private set; }

        public void Volume(int volume)
        {
            this.volume = volume;
        }

        internal void Start()
        {
            stopped = false;
            clock.Restart();
        }

        public void Stop()
        {
            stopped = true;
            clock.Stop();
        }

        public AudioState GetStatus()
        {
            return !stopped && clock.Elapsed.TotalSeconds < Duration ? AudioState.Playing : AudioState.Stopped;
        }

        /// <summary>Data size / byte rate of a RIFF WAVE file.</summary>
        private static double ReadWaveDuration(string filePath)
        {
            using (var reader = new BinaryReader(File.OpenRead(filePath)))
            {
                if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF")
                    throw new InvalidDataException(filePath + " is no RIFF file.");
                reader.ReadBytes(8);
                int byteRate = 0;
                while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                {
                    string chunk = Encoding.ASCII.GetString(reader.ReadBytes(4));
                    int size = reader.ReadInt32();
                    if (chunk == "fmt ")
                    {
                        reader.ReadBytes(8);
                        byteRate = reader.ReadInt32();
                        reader.ReadBytes(size - 12);
                    }
                    else if (chunk == "data")
                    {
                        return byteRate > 0 ? (double)size / byteRate : 0;
                    }
                    else
                    {
                        reader.ReadBytes(size);
                    }
                }
                return 0;
            }
        }
    }
}
