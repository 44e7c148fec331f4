/*
 * Turns a CloudService value into the localized name shown in the UI, and falls back to the enum
 * member's own name for members without a resource label; converting back throws.
 */
using System;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.UI.Properties;

namespace PdfCenter.UI.Converter
{
    public class CloudServiceToDisplayNameConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not a CloudService is shown as None.
            var cloudService = value is CloudService ? (CloudService)value : CloudService.None;

            switch (cloudService)
            {
                case CloudService.None:
                    return Resources.Label_NoCloudServiceSelected;
                case CloudService.DocumentArchiveService:
                    return Resources.Label_DocumentArchiveService;
                case CloudService.PaperlessStarDiagnosisUsa:
                    return Resources.Label_PaperlessStarDiagnosisUsa;
                default:
                    // Enum.GetName returns null for a numeric value that matches no member, so
                    // such a value converts to null.
                    return Enum.GetName(typeof(CloudService), cloudService);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
