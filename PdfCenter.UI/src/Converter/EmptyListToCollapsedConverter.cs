/*
 * Shows a bound element only when it holds a non-empty ObservableCollection of BaseFileModel;
 * converting back throws.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using PdfCenter.Domain.Model;

namespace PdfCenter.UI.Converter
{
    public class EmptyListToCollapsedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // ObservableCollection<T> is not covariant, so a collection with any other element
            // type, or null, gives Collapsed.
            if (value is ObservableCollection<BaseFileModel> && ((ObservableCollection<BaseFileModel>)value).Any())
            {
                return System.Windows.Visibility.Visible;
            }

            return System.Windows.Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
