/*
 * An Image for one tile that keeps its descriptor and an X position callers can change, and that
 * is aligned top-left and stretched uniformly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    internal class TileImage : Image
    {
        private static readonly TimeSpan FadeDuration = TimeSpan.FromSeconds(1);

        public TileDescriptor Descriptor { get; }
        public int XPosition { get; set; }

        public TileImage(TileDescriptor descriptor, int xPosition)
        {
            Descriptor = descriptor;
            XPosition = xPosition;
            Opacity = 1f;
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
            Stretch = Stretch.Uniform;
            StretchDirection = StretchDirection.Both;
        }

        public void SetImage(ImageSource image, bool withAnimation)
        {
            // Fades in only when the first image arrives, so replacing an existing source does not
            // flash. FillBehavior.Stop removes the animation when it ends, leaving Opacity at the
            // 1 set in the constructor.
            if (withAnimation && Source == null)
            {
                BeginAnimation(OpacityProperty, new DoubleAnimation
                {
                    From = 0,
                    To = 1,
                    Duration = FadeDuration,
                    FillBehavior = FillBehavior.Stop
                });
            }

            Source = image;
        }
    }
}
