/*
 * Maps bound values to WPF Visibility: a single bool becomes Visible or Collapsed, and a
 * three-value multi-binding shows a button according to which of two texts are filled and an
 * outbound flag, with the converter parameter choosing the case. Converting back throws in both
 * converters.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PdfCenter.UI.Converter
{
    public class BoolToVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed true gives Visible; false, null or any non-bool value gives Collapsed.
            return value is bool && (bool)value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Expects two texts in values[0] and values[1], a bool in values[2], and a parameter that
    /// converts to 1, 2 or 3.
    /// </summary>
    internal class ButtonLabelSetToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A non-numeric parameter throws here and is caught below, giving Collapsed.
                var caseNumber = System.Convert.ToInt32(parameter);

                var dataInValueOne = !string.IsNullOrEmpty(System.Convert.ToString(values[0]));
                var dataInValueTwo = !string.IsNullOrEmpty(System.Convert.ToString(values[1]));
                // A value that cannot be converted to bool, or fewer than three bound values, also
                // ends in the catch.
                var outbound = System.Convert.ToBoolean(values[2]);

                // make Decision in Relation to Case
                if (caseNumber == 3)
                {
                    if (dataInValueOne && dataInValueTwo && outbound)
                    {
                        return System.Windows.Visibility.Visible;
                    }
                    return System.Windows.Visibility.Collapsed;
                }
                if (caseNumber == 2)
                {
                    if (dataInValueOne && dataInValueTwo && !outbound)
                    {
                        return System.Windows.Visibility.Visible;
                    }
                    return System.Windows.Visibility.Collapsed;
                }
                // Example: parameter 1 with values "A", "" and false gives Visible, while the same
                // values with parameter 2 give Collapsed because the second text is empty.
                if (caseNumber == 1)
                {
                    if (dataInValueOne && !dataInValueTwo && !outbound)
                    {
                        return System.Windows.Visibility.Visible;
                    }
                    return System.Windows.Visibility.Collapsed;
                }
            }
            catch (Exception)
            {
                return System.Windows.Visibility.Collapsed;
            }
            
            // Reached for any case number other than 1, 2 or 3.
            return System.Windows.Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
