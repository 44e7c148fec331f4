/*
 * Shortens long path strings for display and has no reverse conversion, since ConvertBack always
 * throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PdfCenter.UI.Converter
{
    /// <summary>
    /// Shortens a path for display: a long path keeps its root and its last two parts, e.g. "C:\...\Docs\Order.pdf".
    /// </summary>
    public class PDFOutputPathToDisplayNameConverter : IValueConverter
    {
        private const int MaxLength = 50;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var path = value as string ?? string.Empty;
            var parts = path.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            // A null or non-string value becomes an empty string. Paths of at most 50 characters,
            // or with three parts or fewer, come back unchanged.
            if (path.Length <= MaxLength || parts.Length <= 3)
            {
                return path;
            }

            // Split drops the leading backslashes of a network path, so they are added back. For
            // example, a long \\srv\share\Docs\Order.pdf keeps \\srv as root and yields
            // \\srv\...\Docs\Order.pdf, leaving out the share.
            var root = path.StartsWith(@"\\", StringComparison.Ordinal) ? @"\\" + parts[0] : parts[0];
            return string.Join(@"\", root, "...", parts[parts.Length - 2], parts[parts.Length - 1]);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
