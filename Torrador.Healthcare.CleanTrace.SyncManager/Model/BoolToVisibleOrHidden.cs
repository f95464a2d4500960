using System;
using System.Windows;
using System.Windows.Data;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Model
{
    /// <summary>
    /// Bool To Visible Or Hidden Converter
    /// </summary>
    /// <seealso cref="IValueConverter" />
    public class BoolToVisibleOrHidden : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
        {
            // The value must be a bool. Null or another type throws on the cast. False gives
            // Collapsed, not Hidden, so the element takes no layout space.
            if ((bool)value)
                return Visibility.Visible;
            else
                return Visibility.Collapsed;
        }
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {

            // Both Hidden and Collapsed map back to false; only Visible gives true. A
            // non-Visibility value throws on the cast.
            if ((Visibility)value == Visibility.Visible)
                return true;
            else
                return false;

        }
    }
}
