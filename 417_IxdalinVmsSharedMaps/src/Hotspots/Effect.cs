using System;
using System.Windows.Media;

namespace Ixdalin.Vms.Shared.Maps.Hotspots
{
    public enum EffectType
    {
        Blink
    }

    /// <summary>Whether an effect stays on the hotspot after it has run.</summary>
    public enum EffectPurpose
    {
        NonPersistent
    }

    /// <summary>
    /// An effect drawn on a hotspot: its kind, colour, how long one run lasts and how many runs it makes.
    /// </summary>
    public class Effect
    {
        public Effect(TimeSpan duration, int repetitions, Color color, EffectType type, EffectPurpose purpose)
        {
            Duration = duration;
            Repetitions = repetitions;
            Color = color;
            Type = type;
            Purpose = purpose;
        }

        public TimeSpan Duration { get; }

        public int Repetitions { get; }

        public Color Color { get; }

        public EffectType Type { get; }

        public EffectPurpose Purpose { get; }
    }
}
