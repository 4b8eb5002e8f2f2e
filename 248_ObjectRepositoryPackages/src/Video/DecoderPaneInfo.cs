/*
 * Carries one decoder pane's position and size as four immutable doubles fixed at construction.
 */
namespace ObjectRepository.Packages.Video
{
    /// <summary>
    /// A class containing pane size and position (pane left, top).
    /// </summary>
    public class DecoderPaneInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DecoderPaneInfo"/> class.
        /// </summary>
        /// <param name="left">The pane left position.</param>
        /// <param name="top">The pane top position.</param>
        /// <param name="width">The pane width.</param>
        /// <param name="height">The pane height.</param>
        public DecoderPaneInfo(double left, double top, double width, double height)
        {
            // Values are stored as given with no checks, so negative, zero or NaN sizes pass
            // through. Because the properties are get-only, a moved or resized pane needs a new
            // instance.
            this.Left = left;
            this.Top = top;
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// Gets the pane left position.
        /// </summary> 
        public double Left { get; }

        /// <summary>
        /// Gets the pane top position.
        /// </summary>
        public double Top { get; }

        /// <summary>
        /// Gets the pane width.
        /// </summary>
        public double Width { get; }

        /// <summary>
        /// Gets the pane height.
        /// </summary>
        public double Height { get; }
    }
}
