using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Ixdalin.HostApplication.Api;

namespace Ixdalin.Frontend.Framework.Support.Wpf
{
    /// <summary>
    /// Gives the WPF parts of a Windows Forms application the look of its <see cref="Appearance"/>:
    /// the theme dictionary is merged into the WPF application resources, and each appearance color
    /// is put there as a brush under its color key (see <see cref="UIColors"/>), renewed whenever the
    /// appearance changes. Without a theme dictionary nothing WPF is touched.
    /// </summary>
    public static class AppearanceWindowStyleManager
    {
        public static void Initialize(Appearance appearance, string wpfThemeDictionarySource)
        {
            if (string.IsNullOrEmpty(wpfThemeDictionarySource))
            {
                return;
            }

            ApplyTheme(appearance, wpfThemeDictionarySource);
        }

        // Kept apart so the WPF assemblies are loaded only when a theme is given.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ApplyTheme(Appearance appearance, string wpfThemeDictionarySource)
        {
            // A Windows Forms application has no WPF application object of its own; it must not end
            // when its last WPF window closes.
            var application = System.Windows.Application.Current ?? new System.Windows.Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            application.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(wpfThemeDictionarySource, UriKind.RelativeOrAbsolute) });
            ApplyColors(application.Resources, appearance);
            appearance.Changed += changed => application.Dispatcher.Invoke(() => ApplyColors(application.Resources, changed));
        }

        private static void ApplyColors(ResourceDictionary resources, Appearance appearance)
        {
            foreach (var key in appearance.Keys)
            {
                var color = appearance[key];
                var brush = new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
                brush.Freeze();
                resources[key] = brush;
            }
        }
    }
}
