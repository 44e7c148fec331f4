/*
 * Negates a bool in both binding directions and treats null as false, so null converts to true.
 */
using System;
using System.Windows.Data;

namespace PdfCenter.UI.Converter
{
    public class InvertBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-null value that is not a bool makes the cast throw.
            return !(value != null && (bool) value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(value != null && (bool)value);
        }
    }
}
