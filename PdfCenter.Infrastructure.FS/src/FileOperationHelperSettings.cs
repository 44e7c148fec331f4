/*
 * Immutable holder for the values FileOperationHelper reads through IFileOperationHelperSettings:
 * the bridge executable path, the print job folder, a directory check timeout and the message
 * texts it returns to callers. All values are set once by the constructor and exposed through
 * get-only properties. Nothing is validated, so null or empty strings pass through.
 */
namespace PdfCenter.Infrastructure.FS
{
    public class FileOperationHelperSettings : IFileOperationHelperSettings
    {
        /// <summary>
        /// Each argument maps onto one property. Most are strings, so swapped arguments still
        /// compile and only show up as the wrong message text.
        /// </summary>
        public FileOperationHelperSettings(string diagnosisPdfPrinterBridgePath, string labelFileAlreadyExistsInfo, string messageBoxCouldNotCreateDirectory
            , string messageBoxErrorCodeVPdf10, string messageBoxErrorCodeVPdf101, string messageBoxErrorCodeVPdf11, string messageBoxErrorCodeVPdf12
            , string messageBoxErrorCodeVPdf13, string messageBoxErrorCodeVPdf4Pad, string messageBoxErrorCodeVPdf4000, string messageBoxErrorCodeVPdf5
            , string messageBoxErrorCodeVPdf5000, string messageBoxErrorCodeVPdf9, string messageBoxErrorCodeVPdFx, string messageBoxNoPdfSelected
            , string messageBoxPrintToPaperError, string paperPrintJobPath, int timeoutDirectoryExistsCheck) {
            DiagnosisPdfPrinterBridgePath = diagnosisPdfPrinterBridgePath;
            Label_FileAlreadyExistsInfo = labelFileAlreadyExistsInfo;
            MessageBox_CouldNotCreateDirectory = messageBoxCouldNotCreateDirectory;
            MessageBox_ErrorCode_vPDF10 = messageBoxErrorCodeVPdf10;
            MessageBox_ErrorCode_vPDF101 = messageBoxErrorCodeVPdf101;
            MessageBox_ErrorCode_vPDF11 = messageBoxErrorCodeVPdf11;
            MessageBox_ErrorCode_vPDF12 = messageBoxErrorCodeVPdf12;
            MessageBox_ErrorCode_vPDF13 = messageBoxErrorCodeVPdf13;
            MessageBox_ErrorCode_vPDF4_Pad = messageBoxErrorCodeVPdf4Pad;
            MessageBox_ErrorCode_vPDF4000 = messageBoxErrorCodeVPdf4000;
            MessageBox_ErrorCode_vPDF5 = messageBoxErrorCodeVPdf5;
            MessageBox_ErrorCode_vPDF5000 = messageBoxErrorCodeVPdf5000;
            MessageBox_ErrorCode_vPDF9 = messageBoxErrorCodeVPdf9;
            MessageBox_ErrorCode_vPDFx = messageBoxErrorCodeVPdFx;
            MessageBox_NoPDFSelected = messageBoxNoPdfSelected;
            MessageBox_PrintToPaperError = messageBoxPrintToPaperError;
            PaperPrintJobPath = paperPrintJobPath;
            TimeoutDirectoryExistsCheck = timeoutDirectoryExistsCheck;
        }

        /// <summary>
        /// Checked with File.Exists before the bridge is started, and its folder becomes the
        /// process working directory.
        /// </summary>
        public string DiagnosisPdfPrinterBridgePath { get; }

        /// <summary>
        /// Used as a format string that receives the cleaned file name as {0}.
        /// </summary>
        public string Label_FileAlreadyExistsInfo { get; }

        public string MessageBox_CouldNotCreateDirectory { get; }

        /// <summary>
        /// PrintDocument picks each ErrorCode property when the bridge's result text equals the
        /// matching code. The x variant covers a missing result when the bridge could not be
        /// started.
        /// </summary>
        public string MessageBox_ErrorCode_vPDF10 { get; }

        public string MessageBox_ErrorCode_vPDF101 { get; }

        public string MessageBox_ErrorCode_vPDF11 { get; }

        public string MessageBox_ErrorCode_vPDF12 { get; }

        public string MessageBox_ErrorCode_vPDF13 { get; }

        public string MessageBox_ErrorCode_vPDF4_Pad { get; }

        public string MessageBox_ErrorCode_vPDF4000 { get; }

        public string MessageBox_ErrorCode_vPDF5 { get; }

        public string MessageBox_ErrorCode_vPDF5000 { get; }

        public string MessageBox_ErrorCode_vPDF9 { get; }

        public string MessageBox_ErrorCode_vPDFx { get; }

        public string MessageBox_NoPDFSelected { get; }

        /// <summary>
        /// Used as a format string that receives the exception message as {0}.
        /// </summary>
        public string MessageBox_PrintToPaperError { get; }

        /// <summary>
        /// Folder for the copied documents, the .job files and the bridge's .done, .failed and .run
        /// files.
        /// </summary>
        public string PaperPrintJobPath { get; }

        /// <summary>
        /// Passed unchanged to the folder operations when the job folder is created.
        /// </summary>
        public int TimeoutDirectoryExistsCheck { get; }
    }
}
