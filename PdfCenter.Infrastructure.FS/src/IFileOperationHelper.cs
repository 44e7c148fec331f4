/*
 * Defines the contracts for file helpers and their settings. The helper checks locks, renames
 * documents, strips non-ASCII characters, waits for files and prints; renaming and printing report
 * their outcome through OperationResultProxy. The settings supply two paths, a set of text values
 * named after labels, message boxes and error codes, and a directory-check timeout.
 */
using Common.Logging;
using PdfCenter.Domain;
using PdfCenter.Domain.Model;
using PdfCenter.Domain.Model.Enum;

namespace PdfCenter.Infrastructure.FS
{
    public interface IFileOperationHelper
    {
        bool IsFileLocked(string filename);
        OperationResultProxy<HelperOperationResults> RenameDocument(ITransferableFile document, string newName);
        string StripNonAsciiChars(string inputString);
        /// <summary>
        /// maxLoopCount gives the caller a bound on how long the wait may go on.
        /// </summary>
        bool WaitForFile(string receivedDocument, int maxLoopCount);
        /// <summary>
        /// The bool result and any messages come back inside the proxy rather than as a bare return
        /// value.
        /// </summary>
        OperationResultProxy<bool> PrintDocument(string document, string printerName, DuplexMode duplexMode);
    }

    public interface IFileOperationHelperSettings
    {
        string DiagnosisPdfPrinterBridgePath { get; }
        string Label_FileAlreadyExistsInfo { get; }
        string MessageBox_CouldNotCreateDirectory { get; }
        string MessageBox_ErrorCode_vPDF10 { get; }
        string MessageBox_ErrorCode_vPDF101 { get; }
        string MessageBox_ErrorCode_vPDF11 { get; }
        string MessageBox_ErrorCode_vPDF12 { get; }
        string MessageBox_ErrorCode_vPDF13 { get; }
        string MessageBox_ErrorCode_vPDF4_Pad { get; }
        string MessageBox_ErrorCode_vPDF4000 { get; }
        string MessageBox_ErrorCode_vPDF5 { get; }
        string MessageBox_ErrorCode_vPDF5000 { get; }
        string MessageBox_ErrorCode_vPDF9 { get; }
        string MessageBox_ErrorCode_vPDFx { get; }
        string MessageBox_NoPDFSelected { get; }
        string MessageBox_PrintToPaperError { get; }
        string PaperPrintJobPath { get; }
        /// <summary>
        /// Integer timeout for directory existence checks, matching the parameter the other
        /// settings classes pass to CreateNonExistingDirectory.
        /// </summary>
        int TimeoutDirectoryExistsCheck { get; }
    }
}
