/*
 * Copies user settings between the domain model UserSettingsModel and the database DTO
 * UserSettings, field by field in both directions, with no defaults, validation or conversion.
 * Both methods carry the same 20 fields. A field added on one side must be added to both methods,
 * or it is lost on a round trip.
 */
using PdfCenter.Domain.Model;
using PdfCenter.Infrastructure.Database.DTO;

namespace PdfCenter.ApplicationServices
{
    public class UserSettingsRepositoryMapper : IUserSettingsRepositoryMapper
    {
        /// <summary>
        /// Uses an object initializer, so any DTO property not listed here keeps its type's default
        /// value; a null userSettingsModel throws NullReferenceException.
        /// </summary>
        public UserSettings FromDomain(UserSettingsModel userSettingsModel)
        {
            return new UserSettings
            {
                Id = userSettingsModel.Id,
                IsAutoUploadReceivedDocument = userSettingsModel.IsAutoUploadReceivedDocument,
                PdfOutputPathSubLevelOne = userSettingsModel.PdfOutputPathSubLevelOne,
                PdfOutputPathSubLevelTwo = userSettingsModel.PdfOutputPathSubLevelTwo,
                PdfOutputPathSubLevelThree = userSettingsModel.PdfOutputPathSubLevelThree,
                DefaultPaperPrinter = userSettingsModel.DefaultPaperPrinter,
                DuplexModeForVeryPdf = userSettingsModel.DuplexModeForVeryPdf,
                IsAutoPaperPrintReceivedDocument = userSettingsModel.IsAutoPaperPrintReceivedDocument,
                IsAutoSaveReceivedDocument = userSettingsModel.IsAutoSaveReceivedDocument,
                IsDuplexModeForVeryPdf = userSettingsModel.IsDuplexModeForVeryPdf,
                LastModified = userSettingsModel.LastModified,
                PdfOutputPath = userSettingsModel.PdfOutputPath,
                ShowTooltipOnAutoUploadReceivedDocument = userSettingsModel.ShowTooltipOnAutoUploadReceivedDocument,
                TooltipOnAutoUploadReceivedDocumentDuration = userSettingsModel.TooltipOnAutoUploadReceivedDocumentDuration,
                CloudService = userSettingsModel.CloudService,
                ReducePdfFileList = userSettingsModel.ReducePdfFileList,
                SetDiagnosisPdfPrinterAsDefaultPrinter = userSettingsModel.SetDiagnosisPdfPrinterAsDefaultPrinter,
                ShowTooltipOnAutoSaveReceivedDocument = userSettingsModel.ShowTooltipOnAutoSaveReceivedDocument,
                TooltipOnAutoSaveReceivedDocumentDuration = userSettingsModel.TooltipOnAutoSaveReceivedDocumentDuration,
                PdfOutputFileNameStructure = userSettingsModel.PdfOutputFileNameStructure
            };
        }

        /// <summary>
        /// Named constructor arguments let this list follow any order. The resulting
        /// IsAutoUploadReceivedDocument and IsAutoSaveReceivedDocument are the values
        /// FileRepositoryMapper reads when it creates a record for a received document.
        /// </summary>
        public UserSettingsModel FromDto(UserSettings userSettingsDto)
        {
            return new UserSettingsModel(
                id: userSettingsDto.Id,
                lastModified: userSettingsDto.LastModified,
                pdfOutputPathSubLevelOne: userSettingsDto.PdfOutputPathSubLevelOne,
                pdfOutputPathSubLevelTwo: userSettingsDto.PdfOutputPathSubLevelTwo,
                pdfOutputPathSubLevelThree: userSettingsDto.PdfOutputPathSubLevelThree,
                defaultPaperPrinter: userSettingsDto.DefaultPaperPrinter,
                duplexModeForVeryPdf: userSettingsDto.DuplexModeForVeryPdf,
                isAutoPaperPrintReceivedDocument: userSettingsDto.IsAutoPaperPrintReceivedDocument,
                isAutoSaveReceivedDocument: userSettingsDto.IsAutoSaveReceivedDocument,
                isAutoUploadReceivedDocument: userSettingsDto.IsAutoUploadReceivedDocument,
                isDuplexModeForVeryPdf: userSettingsDto.IsDuplexModeForVeryPdf,
                pdfOutputPath: userSettingsDto.PdfOutputPath,
                cloudService: userSettingsDto.CloudService,
                reducePdfFileList: userSettingsDto.ReducePdfFileList,
                setDiagnosisPdfPrinterAsDefaultPrinter: userSettingsDto.SetDiagnosisPdfPrinterAsDefaultPrinter,
                showTooltipOnAutoSaveReceivedDocument: userSettingsDto.ShowTooltipOnAutoSaveReceivedDocument,
                showTooltipOnAutoUploadReceivedDocument: userSettingsDto.ShowTooltipOnAutoUploadReceivedDocument,
                tooltipOnAutoSaveReceivedDocumentDuration: userSettingsDto.TooltipOnAutoSaveReceivedDocumentDuration,
                tooltipOnAutoUploadReceivedDocumentDuration: userSettingsDto.TooltipOnAutoUploadReceivedDocumentDuration,
                pdfOutputFileNameStructure: userSettingsDto.PdfOutputFileNameStructure
            );
        }
    }
}
