using System;
using System.Windows.Data;

namespace PdfCenter.UI.Converter
{
    /// <summary>
    /// Binds a radio button to one enum value given as ConverterParameter.
    /// </summary>
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value != null && value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is true ? parameter : Binding.DoNothing;
        }
    }
}
