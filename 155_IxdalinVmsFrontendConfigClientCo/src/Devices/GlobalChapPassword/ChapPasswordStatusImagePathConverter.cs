/*
 * Maps a chap password status to the resource path of its 24-pixel status icon for WPF bindings.
 * It works one way only. Convert looks the parsed status up in a fixed dictionary and returns null
 * when nothing matches.
 */
namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf.Devices.GlobalChapPassword
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Data;
    using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.GlobalChapPassword;

    /// <summary>
    /// Converts <see cref="ChapPasswordStatus"/> to full path of image.
    /// </summary>
    [ValueConversion(typeof(ChapPasswordStatus?), typeof(string))]
    internal class ChapPasswordStatusImagePathConverter : IValueConverter
    {
        /// <summary>
        /// Converters the identifier to full path of image.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>Image path.</returns>
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Parsing value.ToString() accepts either a boxed ChapPasswordStatus or its name as a
            // string. Enum.TryParse also accepts numeric text, so "99" parses to an undefined
            // value, fails ContainsKey and falls through to null.
            if (value != null && Enum.TryParse(value.ToString(), out ChapPasswordStatus status) && this.statusImagePaths.ContainsKey(status))
            {
                // For ChapPasswordStatus.None the stored path is null, so the binding shows no
                // image, just as it does for unrecognised input.
                return this.statusImagePaths[status];
            }

            // Reached for null, unparsable or unmapped input. A null image source shows nothing.
            return null;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Status icons are display-only, so converting back is rejected.
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// The paths use the WPF pack "component" syntax and point into the Wpf assembly's
        /// Resources folder. NotSupported reuses the warning icon.
        /// </summary>
        private readonly Dictionary<ChapPasswordStatus, string> statusImagePaths = new Dictionary<ChapPasswordStatus, string>()
        {
            { ChapPasswordStatus.None, null! },
            { ChapPasswordStatus.AlreadySet, @"/Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf;component/Resources/ChapPasswordState_AlreadySet_24.png" },
            { ChapPasswordStatus.Success, @"/Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf;component/Resources/ChapPasswordState_Success_24.png" },
            { ChapPasswordStatus.NotSupported, @"/Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf;component/Resources/ChapPasswordState_Warning_24.png" },
            { ChapPasswordStatus.Error, @"/Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf;component/Resources/ChapPasswordState_Error_24.png" },
            { ChapPasswordStatus.Canceled, @"/Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf;component/Resources/ChapPasswordState_Canceled_24.png" },
        };
    }
}
