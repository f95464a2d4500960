using System;
using System.Windows.Data;
using Torrador.Healthcare.CleanTrace.SyncManager.Data;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Model
{
    /// <summary>
    /// Date Time Converter
    /// </summary>
    /// <seealso cref="IValueConverter" />
    [ValueConversion(typeof(DateTime), typeof(string))]
    public class DateConverter : IValueConverter
    {
        /// <summary>
        /// The format is read once, when the converter is constructed, so a later change to the
        /// organisation's date format does not reach this instance. The whole session chain must be
        /// populated by then, or construction throws a NullReferenceException.
        /// </summary>
        private string _format = UserSession.GetInstance().ResultDataList.WebApplicationData.OrganizationConfiguration.DateFormat;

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
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null binding value is shown as empty text instead of failing.
            if (value == null)
            {
                return string.Empty;
            }

            // Any non-null value must be a DateTime; any other type throws an
            // InvalidCastException.
            return ((DateTime)value).ToString(_format);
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
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The text must match _format exactly, or ParseExact throws a FormatException. A null
            // value reaches ParseExact as null and throws there.
            return DateTime.ParseExact(((string)value), _format, culture);
        }
    }
}
