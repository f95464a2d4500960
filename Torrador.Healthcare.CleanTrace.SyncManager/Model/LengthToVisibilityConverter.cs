using System;
using System.Windows;
using System.Windows.Data;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Model
{
    /// <summary>
    ///Length To Visibilty Converter
    /// </summary>
    /// <seealso cref="IValueConverter" />
    [ValueConversion(typeof(int), typeof(Visibility))]
    public class LengthToVisibilityConverter : IValueConverter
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
        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // The element is visible only when the count is zero, for example as an empty-list
            // notice. Null converts to 0 and so shows the element. Non-numeric text throws. Hidden
            // still reserves layout space.
            return (System.Convert.ToInt32(value) == 0 ? Visibility.Visible : Visibility.Hidden);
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
            // Only 0 or 1 can come back, so the original count is lost on a round trip.
            return ((Visibility)value == Visibility.Visible ? 0 : 1);
        }
    }
}
