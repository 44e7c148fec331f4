/*
 * Prints and saves single PDF documents according to the user's settings. Printing first tries to
 * merge the document's note into the PDF and falls back to printing the plain working copy. Saving
 * derives a target folder through the folder helper, makes sure that folder exists, picks a file
 * name and copies the working copy there. Outcomes come back as an OperationResultProxy that
 * carries a user message.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Common.Logging;
using PdfCenter.Domain;
using PdfCenter.Domain.Model;
using PdfCenter.Infrastructure.FS;
using PdfCenter.Infrastructure.PortableDocuments;
using PdfCenter.UI.Converter;
using PdfCenter.UI.Properties;

namespace PdfCenter.UI.Helper.Services
{
    public class DocumentService
    {
        private readonly TargetFolderHelper _targetFolderHelper;
        private readonly TargetFileNameHelper _targetFileNameHelper;
        private readonly IFolderOperations _folderOperations;
        private readonly IFileOperationHelper _fileOperations;
        private readonly UserSettingsSingleton _userSettings;
        private readonly IDocumentCombineService _documentCombineService;
        private readonly string _separator;
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        public DocumentService(IFolderOperations folderOperations, IFileOperationHelper fileOperations, UserSettingsSingleton userSettingsSingleton,
            IDocumentCombineService documentCombineService)
        {
            _folderOperations = folderOperations;
            _fileOperations = fileOperations;
            _userSettings = userSettingsSingleton;
            _documentCombineService = documentCombineService;

            _targetFolderHelper = new TargetFolderHelper(_userSettings, folderOperations);
            _targetFileNameHelper = new TargetFileNameHelper(_userSettings);
            // Read once from the application settings and passed to the file-name helper whenever
            // a freestyle name or an order number is given.
            this._separator = Settings.Default.FileNameSeparator;
        }

        public async Task<OperationResultProxy<bool>> PrintDocument(BaseFileModel document)
        {
            // Without a configured paper printer, nothing is combined or printed.
            if (string.IsNullOrEmpty(_userSettings.CurrentSettings.DefaultPaperPrinter))
            {
                return new OperationResultProxy<bool>(false, Resources.MessageBox_NoPrinterSelected);
            }

            Logger.Info($"Print document {document.Filename} to paper printer {_userSettings.CurrentSettings.DefaultPaperPrinter}");
            // Combining and printing run on a thread-pool thread, so the awaiting caller is not
            // blocked while they run.
            return await Task.Run(() =>
            {
                OperationResultProxy<string> combineResult = _documentCombineService.Combine(document.WorkingPath, document.Note);
                // If combining fails, the original working file is printed instead, without its
                // note.
                var printPath = combineResult.Success ? combineResult.Result : document.WorkingPath;

                OperationResultProxy<bool> printResult = _fileOperations.PrintDocument(printPath, _userSettings.CurrentSettings.DefaultPaperPrinter, _userSettings.CurrentSettings.DuplexModeForVeryPdf);

                // After a successful combine, the print result is returned as it is, whether
                // success or failure.
                if (combineResult.Success)
                {
                    return printResult;
                }

                if (printResult.Success)
                {
                    // Notes could not be combined, but the PDF has been printed
                    return new OperationResultProxy<bool>(true, Resources.MessageBox_DocumentSavedWithNotesException);
                }

                return printResult;
            });
        }

        public OperationResultProxy<bool> SaveDocument(string filename, DateTime receivedDate, string vehicleId, string workingPath, string targetPath, bool overwrite = true, string freestyleFilename = null, string orderNumber = null)
        {
            if (string.IsNullOrEmpty(targetPath))
            {
                return new OperationResultProxy<bool>(false, Resources.MessageBox_NoPdfTargetFolderGiven);
            }

            // From here on the path is the one the folder helper derives from the received date,
            // vehicle id, order number and the user's settings, and the directory check uses this
            // derived path.
            targetPath = _targetFolderHelper.GetTargetPathForSelectedFolderSystemOption(receivedDate, vehicleId, targetPath, orderNumber);
            if (!_folderOperations.CreateNonExistingDirectory("PDFTargetOutputPath", targetPath, Settings.Default.TimeoutDirectoryExistsCheck).Success)
            {
                var pdfOutputPathToDisplayNameConverter = new PDFOutputPathToDisplayNameConverter();
                // The error message shows the path in the shortened form that the PDF output path
                // converter produces for display.
                var shortTargetPath = (string)pdfOutputPathToDisplayNameConverter.Convert(targetPath, typeof(string), null, new System.Globalization.CultureInfo("en"));
                return new OperationResultProxy<bool>(false, string.Format(Resources.MessageBox_DocumentSaveError, shortTargetPath));
            }

            Logger.Info("Save document " + filename + " to " + targetPath);

            // Keeps the original name if building the target name throws, so the handlers below
            // still have a name to use.
            var saveFilename = filename;
            try
            {
                Logger.Debug("Getting target file name...");
                saveFilename = FileNameExtensions.GetValidFileName(GetTempDocumentName(filename, freestyleFilename, orderNumber));
                Logger.Debug("...'" + saveFilename + "'");
                return FileOperations.CopyDocumentTo(workingPath, targetPath, saveFilename, overwrite);
            }
            catch (IOException ex)
            {
                // With overwrite set, any IOException is a failure that carries the exception
                // message.
                if (overwrite)
                {
                    Logger.Error("Could not overwrite document " + filename + "!");
                    Logger.Error(ex.Message);
                    return new OperationResultProxy<bool>(false, ex.Message);
                }

                Logger.Warn("Could not copy document " + filename + "! It already exists and overwrite is set to false.");
                // Reported as success, with the path of the existing file under the saved name.
                return new OperationResultProxy<bool>(true, "", Path.Combine(targetPath, saveFilename));
            }
            catch (Exception ex)
            {
                Logger.Error("Save failed: " + filename);
                Logger.Error(ex.Message);
                return new OperationResultProxy<bool>(false, ex.Message);
            }
        }

        private string GetTempDocumentName(string originalFilename, string freestyleFilename, string orderNumber)
        {
            // Example: with no freestyle name and an order number of "  ", the original file name
            // is kept; any non-blank freestyle name or order number sends all three values and the
            // separator to the helper.
            return string.IsNullOrWhiteSpace(freestyleFilename) && string.IsNullOrWhiteSpace(orderNumber)
                ? originalFilename
                : _targetFileNameHelper.GetTargetFileName(originalFilename, freestyleFilename, orderNumber, this._separator);
        }
    }
}
