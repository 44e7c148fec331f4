/*
 * Maps each DuplexMode value to the string code returned by the ConvertDuplexModeEnumToVeryPdf
 * extension method; None and any unlisted value both give "1".
 */
namespace PdfCenter.Domain.Model;

using PdfCenter.Domain.Model.Enum;

public static class DuplexModeEnumHelper
{
    public static string ConvertDuplexModeEnumToVeryPdf(this DuplexMode enumValue)
    {
        switch (enumValue)
        {
            case DuplexMode.None:
                return "1";

            case DuplexMode.Horizontal:
                return "2";

            case DuplexMode.Vertical:
                return "3";

            default:
                return "1";
        }
    }
}
