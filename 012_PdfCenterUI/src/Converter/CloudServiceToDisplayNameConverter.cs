using System;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.UI.Properties;

namespace PdfCenter.UI.Converter
{
    public class CloudServiceToDisplayNameConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not a CloudService is shown as NONE.
            var cloudService = value is CloudService ? (CloudService)value : CloudService.NONE;

            switch (cloudService)
            {
                case CloudService.NONE:
                    return Resources.Label_NoCloudServiceSelected;
                case CloudService.XeSAM:
                    return Resources.Label_DocumentArchiveService;
                case CloudService.Davinci:
                    return Resources.Label_PaperlessStarDiagnosisUsa;
                default:
                    // Enum members without their own label fall back to the member name.
                    return Enum.GetName(typeof(CloudService), cloudService);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
