/*
 * Turns a DiagnosisFileType into its display text by returning the matching string from the
 * Resource class. Unknown and any value without its own case, ContextForSupport included, fall to
 * the default and get the DiagnosisFileType_Unknown text.
 */
namespace PdfCenter.Domain;

using PdfCenter.Domain.Model.Enum;
using PdfCenter.Domain.Properties;

public static class Translator
{
    public static string GetDiagnosisFileTypeTranslation(DiagnosisFileType diagnosisFileType)
    {
        switch (diagnosisFileType)
        {
            case DiagnosisFileType.AfterSalesTrace:
                return Resource.DiagnosisFileType_AfterSalesTrace;

            case DiagnosisFileType.EntirePage:
                return Resource.DiagnosisFileType_EntirePage;

            case DiagnosisFileType.FinalQuickTest:
                return Resource.DiagnosisFileType_FinalQuickTest;

            case DiagnosisFileType.FinalQuickTestWithFaultData:
                return Resource.DiagnosisFileType_FinalQuickTestWithFaultData;

            case DiagnosisFileType.InitialQuickTest:
                return Resource.DiagnosisFileType_InitialQuickTest;

            case DiagnosisFileType.InitialQuickTestWithFaultData:
                // The resource key is spelled QuickText, unlike the other QuickTest keys, and must
                // stay so to match the Resource property.
                return Resource.DiagnosisFileType_InitialQuickTextWithFaultData;

            case DiagnosisFileType.Picture:
                return Resource.DiagnosisFileType_Picture;

            case DiagnosisFileType.Protocol:
                return Resource.DiagnosisFileType_Protocol;

            case DiagnosisFileType.Screenshot:
                return Resource.DiagnosisFileType_Screenshot;

            case DiagnosisFileType.SessionProtocol:
                return Resource.DiagnosisFileType_SessionProtocol;

            default:
                return Resource.DiagnosisFileType_Unknown;
        }
    }
}
