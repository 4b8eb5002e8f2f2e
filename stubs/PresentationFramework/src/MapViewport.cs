// Stand-in for the WPF types of 069's map viewport control and 164's map layers (PresentationFramework): a grid and
// the children collection of a panel, the size change event and the metadata of the map's dependency properties. They
// keep what they are given; nothing is laid out or drawn.
namespace System.Windows
{
    [Flags]
    public enum FrameworkPropertyMetadataOptions
    {
        None = 0,
        AffectsMeasure = 1,
        AffectsArrange = 2,
        AffectsParentMeasure = 4,
        AffectsParentArrange = 8,
        AffectsRender = 16,
        Inherits = 32,
    }

    /// <summary>A dependency property's metadata with the layout it affects (no layout is done here).</summary>
    public class FrameworkPropertyMetadata : PropertyMetadata
    {
        public FrameworkPropertyMetadata()
        {
        }

        public FrameworkPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags)
            : base(defaultValue)
        {
            AffectsMeasure = flags.HasFlag(FrameworkPropertyMetadataOptions.AffectsMeasure);
            AffectsArrange = flags.HasFlag(FrameworkPropertyMetadataOptions.AffectsArrange);
            AffectsParentArrange = flags.HasFlag(FrameworkPropertyMetadataOptions.AffectsParentArrange);
            Inherits = flags.HasFlag(FrameworkPropertyMetadataOptions.Inherits);
        }

        public bool AffectsMeasure { get; set; }

        public bool AffectsArrange { get; set; }

        public bool AffectsParentArrange { get; set; }

        public bool Inherits { get; set; }

        public bool BindsTwoWayByDefault { get; set; }
    }

    public class SizeChangedEventArgs : EventArgs
    {
        public Size NewSize { get; internal set; }
    }

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);
}

namespace System.Windows.Controls
{
    using System.Collections;
    using System.Collections.Generic;

    public class Grid : Panel
    {
    }

    /// <summary>The children of a panel, in order.</summary>
    public class UIElementCollection : IEnumerable
    {
        private readonly List<UIElement> elements = new List<UIElement>();

        public int Add(UIElement element)
        {
            elements.Add(element);
            return elements.Count - 1;
        }

        public void Clear()
        {
            elements.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return elements.GetEnumerator();
        }
    }
}
