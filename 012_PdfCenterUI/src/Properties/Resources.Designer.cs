// Designer class of Resources.resx (strongly typed access to the string resources).
namespace PdfCenter.UI.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("PdfCenter.UI.Properties.Resources", typeof(Resources).Assembly);

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string Btn_AddAgainNo => ResourceManager.GetString("Btn_AddAgainNo", Culture);
        public static string Btn_AddAgainYes => ResourceManager.GetString("Btn_AddAgainYes", Culture);
        public static string Btn_ChangeDocumentAttributes => ResourceManager.GetString("Btn_ChangeDocumentAttributes", Culture);
        public static string Btn_ConfigurePdfCenter => ResourceManager.GetString("Btn_ConfigurePdfCenter", Culture);
        public static string Btn_Delete => ResourceManager.GetString("Btn_Delete", Culture);
        public static string Btn_ExecutePdfCenter => ResourceManager.GetString("Btn_ExecutePdfCenter", Culture);
        public static string Btn_Login => ResourceManager.GetString("Btn_Login", Culture);
        public static string Btn_NoDelete => ResourceManager.GetString("Btn_NoDelete", Culture);
        public static string Btn_NoSave => ResourceManager.GetString("Btn_NoSave", Culture);
        public static string Btn_Ok => ResourceManager.GetString("Btn_Ok", Culture);
        public static string Btn_OverrideNo => ResourceManager.GetString("Btn_OverrideNo", Culture);
        public static string Btn_OverrideYes => ResourceManager.GetString("Btn_OverrideYes", Culture);
        public static string Btn_ResetDiagnosisPdfPrinterAsDefaultPrinter => ResourceManager.GetString("Btn_ResetDiagnosisPdfPrinterAsDefaultPrinter", Culture);
        public static string Btn_Save => ResourceManager.GetString("Btn_Save", Culture);
        public static string Btn_UnsetDiagnosisPdfPrinterAsDefaultPrinter => ResourceManager.GetString("Btn_UnsetDiagnosisPdfPrinterAsDefaultPrinter", Culture);
        public static string Btn_UpdateSettingsLater => ResourceManager.GetString("Btn_UpdateSettingsLater", Culture);
        public static string Btn_UpdateSettingsNow => ResourceManager.GetString("Btn_UpdateSettingsNow", Culture);
        public static string GroupBoxHeader_CurrentDocument => ResourceManager.GetString("GroupBoxHeader_CurrentDocument", Culture);
        public static string GroupBoxHeader_Upload => ResourceManager.GetString("GroupBoxHeader_Upload", Culture);
        public static string Header_Help => ResourceManager.GetString("Header_Help", Culture);
        public static string Header_Settings => ResourceManager.GetString("Header_Settings", Culture);
        public static string Header_Tools => ResourceManager.GetString("Header_Tools", Culture);
        public static string Header_Troubleshooting => ResourceManager.GetString("Header_Troubleshooting", Culture);
        public static string Label_AddDocumentAgain => ResourceManager.GetString("Label_AddDocumentAgain", Culture);
        public static string Label_AutoPaperPrintReceivedDocuments => ResourceManager.GetString("Label_AutoPaperPrintReceivedDocuments", Culture);
        public static string Label_AutoSaveReceivedDocuments => ResourceManager.GetString("Label_AutoSaveReceivedDocuments", Culture);
        public static string Label_AutoUploadReceivedDocuments => ResourceManager.GetString("Label_AutoUploadReceivedDocuments", Culture);
        public static string Label_ChooseSavePathInExplorer => ResourceManager.GetString("Label_ChooseSavePathInExplorer", Culture);
        public static string Label_Collection => ResourceManager.GetString("Label_Collection", Culture);
        public static string Label_CurrentlyLoggedInUser => ResourceManager.GetString("Label_CurrentlyLoggedInUser", Culture);
        public static string Label_CurrentSavePath => ResourceManager.GetString("Label_CurrentSavePath", Culture);
        public static string Label_Date => ResourceManager.GetString("Label_Date", Culture);
        public static string Label_Dealer => ResourceManager.GetString("Label_Dealer", Culture);
        public static string Label_DefaultPrinterConflict => ResourceManager.GetString("Label_DefaultPrinterConflict", Culture);
        public static string Label_DefaultPrinterUnavailable => ResourceManager.GetString("Label_DefaultPrinterUnavailable", Culture);
        public static string Label_DefaultPrinterUnavailableFix => ResourceManager.GetString("Label_DefaultPrinterUnavailableFix", Culture);
        public static string Label_DeleteCollectionYesNo => ResourceManager.GetString("Label_DeleteCollectionYesNo", Culture);
        public static string Label_DocumentArchiveService => ResourceManager.GetString("Label_DocumentArchiveService", Culture);
        public static string Label_Error => ResourceManager.GetString("Label_Error", Culture);
        public static string Label_ExampleForOrderNumber => ResourceManager.GetString("Label_ExampleForOrderNumber", Culture);
        public static string Label_FileAlreadyExistsInfo => ResourceManager.GetString("Label_FileAlreadyExistsInfo", Culture);
        public static string Label_FileNameStructureFreestyleExample => ResourceManager.GetString("Label_FileNameStructureFreestyleExample", Culture);
        public static string Label_FolderStructureSettingsPossible => ResourceManager.GetString("Label_FolderStructureSettingsPossible", Culture);
        public static string Label_FolderSystem => ResourceManager.GetString("Label_FolderSystem", Culture);
        public static string Label_Freestyle => ResourceManager.GetString("Label_Freestyle", Culture);
        public static string Label_Hyphen => ResourceManager.GetString("Label_Hyphen", Culture);
        public static string Label_MigrationInformation => ResourceManager.GetString("Label_MigrationInformation", Culture);
        public static string Label_NewPrinterRecognized => ResourceManager.GetString("Label_NewPrinterRecognized", Culture);
        public static string Label_NoCloudServiceSelected => ResourceManager.GetString("Label_NoCloudServiceSelected", Culture);
        public static string Label_OrderNumber => ResourceManager.GetString("Label_OrderNumber", Culture);
        public static string Label_OrderNumberExclusive => ResourceManager.GetString("Label_OrderNumberExclusive", Culture);
        public static string Label_OrderNumberInclusive => ResourceManager.GetString("Label_OrderNumberInclusive", Culture);
        public static string Label_OriginalFileName => ResourceManager.GetString("Label_OriginalFileName", Culture);
        public static string Label_OverrideDocument => ResourceManager.GetString("Label_OverrideDocument", Culture);
        public static string Label_PaperlessStarDiagnosisUsa => ResourceManager.GetString("Label_PaperlessStarDiagnosisUsa", Culture);
        public static string Label_Print => ResourceManager.GetString("Label_Print", Culture);
        public static string Label_SaveSettingChanges => ResourceManager.GetString("Label_SaveSettingChanges", Culture);
        public static string Label_Support => ResourceManager.GetString("Label_Support", Culture);
        public static string Label_TransferDataTextWarning => ResourceManager.GetString("Label_TransferDataTextWarning", Culture);
        public static string LabeL_TransferDataWithFolderStructureText => ResourceManager.GetString("LabeL_TransferDataWithFolderStructureText", Culture);
        public static string LabeL_TransferDataWithoutFolderStructureText => ResourceManager.GetString("LabeL_TransferDataWithoutFolderStructureText", Culture);
        public static string Label_VehicleId => ResourceManager.GetString("Label_VehicleId", Culture);
        public static string Label_VehicleIdExclusive => ResourceManager.GetString("Label_VehicleIdExclusive", Culture);
        public static string Label_VehicleIdInclusive => ResourceManager.GetString("Label_VehicleIdInclusive", Culture);
        public static string MessageBox_CollectionCreatedSuccessfulWithReplacements => ResourceManager.GetString("MessageBox_CollectionCreatedSuccessfulWithReplacements", Culture);
        public static string MessageBox_CollectionCreationError => ResourceManager.GetString("MessageBox_CollectionCreationError", Culture);
        public static string MessageBox_CollectionEmpty => ResourceManager.GetString("MessageBox_CollectionEmpty", Culture);
        public static string MessageBox_CollectionListEmpty => ResourceManager.GetString("MessageBox_CollectionListEmpty", Culture);
        public static string MessageBox_CollectionNameIsMissing => ResourceManager.GetString("MessageBox_CollectionNameIsMissing", Culture);
        public static string MessageBox_CollectionUpdateError => ResourceManager.GetString("MessageBox_CollectionUpdateError", Culture);
        public static string MessageBox_ContactSupportAppNotAvailable => ResourceManager.GetString("MessageBox_ContactSupportAppNotAvailable", Culture);
        public static string MessageBox_CopyToClipboardSuccessful => ResourceManager.GetString("MessageBox_CopyToClipboardSuccessful", Culture);
        public static string MessageBox_CouldNotAddFilesToTransferQueue => ResourceManager.GetString("MessageBox_CouldNotAddFilesToTransferQueue", Culture);
        public static string MessageBox_CouldNotCopyToClipboard => ResourceManager.GetString("MessageBox_CouldNotCopyToClipboard", Culture);
        public static string MessageBox_CouldNotCreateDirectory => ResourceManager.GetString("MessageBox_CouldNotCreateDirectory", Culture);
        public static string MessageBox_CouldNotCreateReinstallationTriggerFile => ResourceManager.GetString("MessageBox_CouldNotCreateReinstallationTriggerFile", Culture);
        public static string MessageBox_DASDefaultPrinterNote => ResourceManager.GetString("MessageBox_DASDefaultPrinterNote", Culture);
        public static string MessageBox_DocumentAddedError => ResourceManager.GetString("MessageBox_DocumentAddedError", Culture);
        public static string MessageBox_DocumentAddedSuccessfully => ResourceManager.GetString("MessageBox_DocumentAddedSuccessfully", Culture);
        public static string MessageBox_DocumentAlreadyExists => ResourceManager.GetString("MessageBox_DocumentAlreadyExists", Culture);
        public static string MessageBox_DocumentDeletedSuccessfully => ResourceManager.GetString("MessageBox_DocumentDeletedSuccessfully", Culture);
        public static string MessageBox_DocumentPrintedSuccessfully => ResourceManager.GetString("MessageBox_DocumentPrintedSuccessfully", Culture);
        public static string MessageBox_DocumentSavedSuccessfully => ResourceManager.GetString("MessageBox_DocumentSavedSuccessfully", Culture);
        public static string MessageBox_DocumentSavedWithNotesException => ResourceManager.GetString("MessageBox_DocumentSavedWithNotesException", Culture);
        public static string MessageBox_DocumentSaveError => ResourceManager.GetString("MessageBox_DocumentSaveError", Culture);
        public static string MessageBox_DocumentUploaded => ResourceManager.GetString("MessageBox_DocumentUploaded", Culture);
        public static string MessageBox_DocumentUploadedWithNotesException => ResourceManager.GetString("MessageBox_DocumentUploadedWithNotesException", Culture);
        public static string MessageBox_DocumentUploadError_ContactUhd => ResourceManager.GetString("MessageBox_DocumentUploadError_ContactUhd", Culture);
        public static string MessageBox_DocumentUploadError_InsufficientAccessNeedLogout => ResourceManager.GetString("MessageBox_DocumentUploadError_InsufficientAccessNeedLogout", Culture);
        public static string MessageBox_DocumentUploadError_UserInputRequired => ResourceManager.GetString("MessageBox_DocumentUploadError_UserInputRequired", Culture);
        public static string MessageBox_DocumentUploadError_UserLoginRequired => ResourceManager.GetString("MessageBox_DocumentUploadError_UserLoginRequired", Culture);
        public static string MessageBox_DuplexModeForVeryPdfNotValid => ResourceManager.GetString("MessageBox_DuplexModeForVeryPdfNotValid", Culture);
        public static string MessageBox_EmptyString => ResourceManager.GetString("MessageBox_EmptyString", Culture);
        public static string MessageBox_ErrorCode_vPDF10 => ResourceManager.GetString("MessageBox_ErrorCode_vPDF10", Culture);
        public static string MessageBox_ErrorCode_vPDF101 => ResourceManager.GetString("MessageBox_ErrorCode_vPDF101", Culture);
        public static string MessageBox_ErrorCode_vPDF11 => ResourceManager.GetString("MessageBox_ErrorCode_vPDF11", Culture);
        public static string MessageBox_ErrorCode_vPDF12 => ResourceManager.GetString("MessageBox_ErrorCode_vPDF12", Culture);
        public static string MessageBox_ErrorCode_vPDF13 => ResourceManager.GetString("MessageBox_ErrorCode_vPDF13", Culture);
        public static string MessageBox_ErrorCode_vPDF4000 => ResourceManager.GetString("MessageBox_ErrorCode_vPDF4000", Culture);
        public static string MessageBox_ErrorCode_vPDF4_Pad => ResourceManager.GetString("MessageBox_ErrorCode_vPDF4_Pad", Culture);
        public static string MessageBox_ErrorCode_vPDF5 => ResourceManager.GetString("MessageBox_ErrorCode_vPDF5", Culture);
        public static string MessageBox_ErrorCode_vPDF5000 => ResourceManager.GetString("MessageBox_ErrorCode_vPDF5000", Culture);
        public static string MessageBox_ErrorCode_vPDF9 => ResourceManager.GetString("MessageBox_ErrorCode_vPDF9", Culture);
        public static string MessageBox_ErrorCode_vPDFx => ResourceManager.GetString("MessageBox_ErrorCode_vPDFx", Culture);
        public static string MessageBox_GeneralErrorMessage => ResourceManager.GetString("MessageBox_GeneralErrorMessage", Culture);
        public static string MessageBox_GeneralSuccessMessage => ResourceManager.GetString("MessageBox_GeneralSuccessMessage", Culture);
        public static string MessageBox_LoginFromZeroFailed => ResourceManager.GetString("MessageBox_LoginFromZeroFailed", Culture);
        public static string MessageBox_MultiPDFDocumentSuccesfullyCreated => ResourceManager.GetString("MessageBox_MultiPDFDocumentSuccesfullyCreated", Culture);
        public static string MessageBox_NewPdfCenterUserInfo => ResourceManager.GetString("MessageBox_NewPdfCenterUserInfo", Culture);
        public static string MessageBox_NewPdfCenterUserInfoHeadline => ResourceManager.GetString("MessageBox_NewPdfCenterUserInfoHeadline", Culture);
        public static string MessageBox_NoCloudServiceSelected => ResourceManager.GetString("MessageBox_NoCloudServiceSelected", Culture);
        public static string MessageBox_NoCloudServiceSelectedForOptionAutoUpload => ResourceManager.GetString("MessageBox_NoCloudServiceSelectedForOptionAutoUpload", Culture);
        public static string MessageBox_NoCollectionSelected => ResourceManager.GetString("MessageBox_NoCollectionSelected", Culture);
        public static string MessageBox_NoErrorSolvingNeeded => ResourceManager.GetString("MessageBox_NoErrorSolvingNeeded", Culture);
        public static string MessageBox_NoPDFSelected => ResourceManager.GetString("MessageBox_NoPDFSelected", Culture);
        public static string MessageBox_NoPdfTargetFolderGiven => ResourceManager.GetString("MessageBox_NoPdfTargetFolderGiven", Culture);
        public static string MessageBox_NoPrinterSelected => ResourceManager.GetString("MessageBox_NoPrinterSelected", Culture);
        public static string MessageBox_NoPrinterSelectedForOptionAutoPrint => ResourceManager.GetString("MessageBox_NoPrinterSelectedForOptionAutoPrint", Culture);
        public static string MessageBox_OrderNumberIsNotAValidFileName => ResourceManager.GetString("MessageBox_OrderNumberIsNotAValidFileName", Culture);
        public static string MessageBox_OutputDocumentPathCombineException => ResourceManager.GetString("MessageBox_OutputDocumentPathCombineException", Culture);
        public static string MessageBox_OutputDocumentPathNotSet => ResourceManager.GetString("MessageBox_OutputDocumentPathNotSet", Culture);
        public static string MessageBox_OutputDocumentPathNotValid => ResourceManager.GetString("MessageBox_OutputDocumentPathNotValid", Culture);
        public static string MessageBox_PaperPrinterSettingsChangedDueToMigration => ResourceManager.GetString("MessageBox_PaperPrinterSettingsChangedDueToMigration", Culture);
        public static string MessageBox_PleaseSelectDrive => ResourceManager.GetString("MessageBox_PleaseSelectDrive", Culture);
        public static string MessageBox_PrinterSettingsChangedDueToMigration => ResourceManager.GetString("MessageBox_PrinterSettingsChangedDueToMigration", Culture);
        public static string MessageBox_PrinterSettingsMismatchDueToMigration => ResourceManager.GetString("MessageBox_PrinterSettingsMismatchDueToMigration", Culture);
        public static string MessageBox_PrinterSettingsMismatchError => ResourceManager.GetString("MessageBox_PrinterSettingsMismatchError", Culture);
        public static string MessageBox_PrintToPaperError => ResourceManager.GetString("MessageBox_PrintToPaperError", Culture);
        public static string MessageBox_SaveSettingsError => ResourceManager.GetString("MessageBox_SaveSettingsError", Culture);
        public static string MessageBox_SelectedPrinterNotAvailable => ResourceManager.GetString("MessageBox_SelectedPrinterNotAvailable", Culture);
        public static string MessageBox_SetGarritecPdfPrinterAsDefaultPrinterCheckboxDisabled => ResourceManager.GetString("MessageBox_SetGarritecPdfPrinterAsDefaultPrinterCheckboxDisabled", Culture);
        public static string MessageBox_SettingsSavedSuccessfully => ResourceManager.GetString("MessageBox_SettingsSavedSuccessfully", Culture);
        public static string MessageBox_ShowAutoSaveReceivedDocumentsCheckboxDisabled => ResourceManager.GetString("MessageBox_ShowAutoSaveReceivedDocumentsCheckboxDisabled", Culture);
        public static string MessageBox_ShowTooltipEnabledNote => ResourceManager.GetString("MessageBox_ShowTooltipEnabledNote", Culture);
        public static string MessageBox_ShowTooltipEnabledNoteForAutoUpload => ResourceManager.GetString("MessageBox_ShowTooltipEnabledNoteForAutoUpload", Culture);
        public static string MessageBox_TooltipOnAutoSaveReceivedDocumentDurationNotValid => ResourceManager.GetString("MessageBox_TooltipOnAutoSaveReceivedDocumentDurationNotValid", Culture);
        public static string MessageBox_TransferDocumentsQueueIsEmpty => ResourceManager.GetString("MessageBox_TransferDocumentsQueueIsEmpty", Culture);
        public static string MessageBox_UndoSettingsSuccessfully => ResourceManager.GetString("MessageBox_UndoSettingsSuccessfully", Culture);
        public static string MessageBox_UploadValuesNeededByUser => ResourceManager.GetString("MessageBox_UploadValuesNeededByUser", Culture);
        public static string MessageBox_VehicleIdIsNotAValidFileName => ResourceManager.GetString("MessageBox_VehicleIdIsNotAValidFileName", Culture);
        public static string Title_AddDocumentAgain => ResourceManager.GetString("Title_AddDocumentAgain", Culture);
        public static string Title_DeleteCollection => ResourceManager.GetString("Title_DeleteCollection", Culture);
        public static string Title_InsufficientClaims => ResourceManager.GetString("Title_InsufficientClaims", Culture);
        public static string Title_LoginRequired => ResourceManager.GetString("Title_LoginRequired", Culture);
        public static string Title_OverrideDocument => ResourceManager.GetString("Title_OverrideDocument", Culture);
        public static string Title_SettingsChanged => ResourceManager.GetString("Title_SettingsChanged", Culture);
        public static string Title_UploadPaused => ResourceManager.GetString("Title_UploadPaused", Culture);
    }
}
