/*
 * Turns a validity flag into a background brush: false gives the configurable InvalidColor, and
 * true or a non-bool value gives a new transparent brush.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace PdfCenter.UI.Converter
{
    public class FalseToSolidColorBrushRedElseTransparentConverter : IValueConverter
    {
        /// <summary>
        /// Set where the converter is declared; Convert returns this same instance for every false
        /// value.
        /// </summary>
        public SolidColorBrush InvalidColor { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                var isValid = (bool)value;

                if (isValid)
                {
                    return new SolidColorBrush(Colors.Transparent);
                }

                return InvalidColor;
            }

            return new SolidColorBrush(Colors.Transparent);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
