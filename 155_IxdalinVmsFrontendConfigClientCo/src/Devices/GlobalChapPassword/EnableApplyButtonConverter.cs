/*
 * Combines a busy flag and a validity flag from a multi-binding into the enabled state of an Apply
 * button. The button is enabled only when the dialog is not busy and the input is valid.
 */
namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf.Devices.GlobalChapPassword
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// <see cref="IMultiValueConverter"/> to enable "Apply" button.
    /// </summary>
    public class EnableApplyButtonConverter : IMultiValueConverter
    {
        /// <inheritdoc />
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // During binding setup a source can still be DependencyProperty.UnsetValue rather than
            // a bool. Returning UnsetValue then lets the binding fall back instead of throwing on
            // a cast.
            if (values == null || values.Length < 2 || !(values[0] is bool isBusy) || !(values[1] is bool isValid))
            {
                return DependencyProperty.UnsetValue;
            }

            // For example, (isBusy false, isValid true) gives true, and (true, true) gives false.
            return !isBusy && isValid;
        }

        /// <inheritdoc />
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The enabled state is never written back to the sources.
            throw new NotImplementedException();
        }
    }
}
