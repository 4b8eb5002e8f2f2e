/*
 * A view cone that turns smoothly to a new azimuth instead of jumping. Setting TargetAzimuth
 * starts a storyboard that drives the inherited Azimuth from the old target to the new one over
 * Duration, 200 ms by default. Both endpoints are shifted so the cone turns the short way around
 * the circle, and the animation is instant when the cone has no length.
 */
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl;
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Wpf
{
    public class ViewConeControlWithAnimation : ViewConeControl
    {
        /// <summary>
        /// A Length below this counts as zero and makes the turn instant.
        /// </summary>
        private const double Tolerance = 0.0001;

        public static readonly DependencyProperty DurationProperty = DependencyProperty.Register(nameof(Duration), typeof(Duration), typeof(ViewConeControlWithAnimation), new PropertyMetadata(new Duration(TimeSpan.FromMilliseconds(200))));

        public static readonly DependencyProperty TargetAzimuthProperty = DependencyProperty.Register(nameof(TargetAzimuth), typeof(double), typeof(ViewConeControlWithAnimation), new PropertyMetadata(0.0, OnTargetAzimuthChanged));

        public Duration Duration
        {
            get { return (Duration)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        public double TargetAzimuth
        {
            get { return (double)GetValue(TargetAzimuthProperty); }
            set { SetValue(TargetAzimuthProperty, value); }
        }

        private static void OnTargetAzimuthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var targetAzimuth = (double)e.NewValue;
            // The animation starts from the previous target, not from Azimuth's live value, so a
            // change made during an animation restarts from the old target.
            var currentAzimuth = (double)e.OldValue;

            var animatedViewConeControl = (ViewConeControlWithAnimation)d;
            // Takes the shorter turn. From 350 to 10, the current value becomes -10, giving a 20
            // degree turn instead of 340. From 10 to 350, the target becomes -10.
            if (targetAzimuth - currentAzimuth > 180.0)
            {
                targetAzimuth -= 360.0;
            }

            if (currentAzimuth - targetAzimuth > 180.0)
            {
                currentAzimuth -= 360.0;
            }

            var duration = Math.Abs(animatedViewConeControl.Length) < Tolerance ? new Duration(TimeSpan.Zero) : animatedViewConeControl.Duration;
            var doubleAnimation = new DoubleAnimation(currentAzimuth, targetAzimuth, duration)
            {
            };

            var storyboard = new Storyboard
            {
                Children = { doubleAnimation }
            };
            Storyboard.SetTarget(storyboard, animatedViewConeControl);
            // Animates the inherited Azimuth; because the storyboard holds its end value, Azimuth
            // can stay outside 0 to 360, for example at -10.
            Storyboard.SetTargetProperty(storyboard, new PropertyPath(nameof(ViewConeControl.Azimuth)));
            storyboard.Begin();
        }
    }
}
