/*
 * Handles file chores for documents: checking whether a file is locked or ready to read, renaming
 * a document after its invalid characters are replaced, and handing print jobs to an external
 * bridge through a shared folder. PrintDocument drives the print path. It makes sure the job
 * folder exists, copies the document there under an ASCII-only name and writes a .job text file.
 * It then polls for sibling .done, .failed and .run files. If no result arrives, it tries to start
 * the bridge executable and retries once on a background task. Folder paths and every message text
 * returned to callers come from the injected settings.
 */
using Common.Logging;
using PdfCenter.Domain;
using PdfCenter.Domain.Model;
using PdfCenter.Domain.Model.Enum;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PdfCenter.Infrastructure.FS {
    public class FileOperationHelper : IFileOperationHelper
    {
        private readonly IFolderOperations _folderOperations;
        /// <summary>
        /// Supplies the job folder, the bridge executable path, the directory check timeout and all
        /// message texts placed in failed results.
        /// </summary>
        private readonly IFileOperationHelperSettings _settings;

        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        /// <summary>
        /// Print job milestones go to this logger, which is looked up by a fixed name rather than
        /// by type, so they can be followed apart from the class log.
        /// </summary>
        private static readonly ILog PrinterLogger = LogManager.GetLogger("PrinterLogger");

        public FileOperationHelper(IFolderOperations folderOperations, IFileOperationHelperSettings settings) {
            _folderOperations = folderOperations;
            _settings = settings;
        }

        /// <summary>
        /// Checks if file is locked
        /// </summary>
        /// <param name="filename">Path to file</param>
        /// <returns>true if the file is locked or an IOException occurred trying to access the file</returns>
        /// <exception cref="System.IO.FileNotFoundException"></exception>
        public bool IsFileLocked(string filename) {
            Logger.Trace("enter IsFileLocked");
            // Opening with FileShare.None fails with an IOException while any other handle is
            // open, and that is read as locked. The probe handle is closed at once by the empty
            // using block.
            var isLocked = false;

            try {
                using (File.Open(filename, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
            } catch (FileNotFoundException) {
                // This catch must stay before the IOException catch, because FileNotFoundException
                // derives from IOException. A missing file is rethrown instead of being reported
                // as unlocked.
                Logger.Error($"Cannot check if file is locked! It does not exist!");
                throw;
            } catch (IOException) {
                isLocked = true;
            }

            Logger.Trace($"File {filename} is locked: {isLocked}");
            return isLocked;
        }

        /// <summary>
        /// Renames the given document.
        /// </summary>
        /// <returns>Success: renaming was successful. SpecialCharsReplaced: renamed after replacing invalid chars. Failure: should contain an error message, e.g. if filename already exists</returns>
        public OperationResultProxy<HelperOperationResults> RenameDocument(ITransferableFile document, string newName) {
            HelperOperationResults operationResult = HelperOperationResults.Success;

            try {
                // GetValidFileName throws ArgumentException for a null, empty or whitespace name,
                // and the catch below turns that into a failed result. A reserved device name such
                // as "con" is prefixed instead of replaced, giving "_con".
                var validNewName = newName.GetValidFileName();

                // The comparison ignores case, so a change in case alone is not flagged. For
                // example "a#b" becomes "a_b" and is flagged as SpecialCharsReplaced.
                if (!validNewName.Equals(newName, StringComparison.InvariantCultureIgnoreCase)) {
                    operationResult = HelperOperationResults.SpecialCharsReplaced;
                }

                // The new path is made by replacing the old base name inside the file name of
                // SourcePath only, so folder names that contain it stay as they are.
                var newPath = Path.Combine(Path.GetDirectoryName(document.SourcePath), Path.GetFileName(document.SourcePath).Replace(GetFileNameWithoutExtension(document.Filename), validNewName));
                // If the target exists, the result is a failure with the already-exists label
                // formatted with the cleaned name, and nothing is moved. Renaming to the current
                // base name makes newPath equal SourcePath, which exists, so it takes this branch
                // too.
                if (File.Exists(newPath)) {
                    return new OperationResultProxy<HelperOperationResults>(false, string.Format(_settings.Label_FileAlreadyExistsInfo, validNewName),
                        "", "");
                } else {
                    File.Move(document.SourcePath, newPath);
                }

                // Success, or SpecialCharsReplaced when the name had to be changed; the file has
                // already been moved at this point.
                return new OperationResultProxy<HelperOperationResults>(operationResult);
            } catch (Exception ex) {
                // Any exception, from the path handling or from File.Move, is logged and returned
                // as a failure carrying its message.
                Logger.Error(ex.ToString());
                return new OperationResultProxy<HelperOperationResults>(false, ex.Message, "", "");
            }
        }

        /// <summary>
        /// Strips the given input string from non-ascii chars, which cannot be handled by the diag printer bridge.
        /// </summary>
        /// <param name="inputString">e.g. berichtä_2019-08-06_10-30.pdf</param>
        /// <returns>The filename with each non-ascii char replaced by "_" e.g. bericht__2019-08-06_10-30.pdf</returns>
        public string StripNonAsciiChars(string inputString) {
            string strippedResult;
            try {
                // Converts the UTF-8 bytes into an ASCII encoding whose encoder writes "_" for
                // each character it cannot map, then decodes the result back to a string. For
                // example "berichtä.pdf" becomes "bericht_.pdf".
                strippedResult = Encoding.ASCII.GetString(Encoding.Convert(Encoding.UTF8, Encoding.GetEncoding(Encoding.ASCII.EncodingName,
                    // Replace characters that are not US-ASCII with a single "_"
                    new EncoderReplacementFallback("_"),
                    // Throw an exception for invalid encoding input
                    new DecoderExceptionFallback()), Encoding.UTF8.GetBytes(inputString)));
            } catch (Exception e) {
                Logger.Error(e.ToString());
                Logger.Info("The input string might be unchanged.");
                // On any conversion error the input is returned as it was, so callers can still
                // receive non-ASCII characters.
                strippedResult = inputString;
            }

            return strippedResult;
        }

        /// <summary>
        /// check if path can be accessed and if is readable.
        /// </summary>
        public bool WaitForFile(string receivedDocument, int maxLoopCount) {
            Logger.Debug("Waiting for received document to be written completely.");
            bool isDocumentReady = false;
            int loopCount = 0;

            // Polls IsFileReady up to maxLoopCount times and sleeps 2 s after each try, including
            // the one that succeeds. For example, maxLoopCount 5 waits at most about 10 s. A
            // maxLoopCount of zero or less returns false without checking.
            while (isDocumentReady == false && loopCount < maxLoopCount) {
                isDocumentReady = IsFileReady(receivedDocument);
                loopCount++;
                Thread.Sleep(2000);
            }

            if (isDocumentReady) {
                Logger.Debug("Received document can be used now.");
                return true;
            } else {
                Logger.Debug("Received document is not ready. Number of max iterations exceeded.");
                return false;
            }
        }

        /// <summary>
        /// Use this to print a document to paper.
        /// </summary>
        /// <param name="duplexMode">Set the duplex option.</param>
        public OperationResultProxy<bool> PrintDocument(string document, string printerName, DuplexMode duplexMode) {
            var message = string.Empty;
            var result = false;

            Logger.Trace("call PrintDocument");

            PrinterLogger.Info("Print job creation started.");
            try {
                // result is set true early and then overwritten by each branch below. It ends
                // false only where a branch or a catch sets it so.
                result = true;
                // A failed result from the folder operations stops the print before anything is
                // copied and reports the could-not-create-directory message.
                var opRes = _folderOperations.CreateNonExistingDirectory("PaperPrintJobPath", _settings.PaperPrintJobPath, _settings.TimeoutDirectoryExistsCheck);

                if (!opRes.Success) {
                    result = false;
                    message = _settings.MessageBox_CouldNotCreateDirectory;
                } else {
                    // Just remove non-ascii chars to ensure that the bridge can handle names correctly.
                    var documentFileName = Path.GetFileName(document);
                    // The copy is made under the stripped name, and the job file refers to that
                    // same name. File.Copy below overwrites any existing copy with that name.
                    documentFileName = StripNonAsciiChars(documentFileName);

                    // Empty when the path ends in a separator or is empty; Path.GetFileName
                    // returns null for a null path.
                    if (string.IsNullOrEmpty(documentFileName)) {
                        result = false;
                        Logger.Error("Could not get file name from path " + document);
                        message = _settings.MessageBox_NoPDFSelected;
                    } else {
                        try {
                            var documentDestFileName = Path.Combine(_settings.PaperPrintJobPath, documentFileName);
                            // The document is copied into the job folder so the job file can name
                            // it relative to that folder.
                            File.Copy(document, documentDestFileName, true);

                            // Print Job-Creation
                            var content = $"document={documentFileName}{Environment.NewLine}printer={printerName}{Environment.NewLine}duplex={duplexMode.ConvertDuplexModeEnumToVeryPdf()}";

                            PrinterLogger.Info("Print job creation done. Waiting on result file from bridge.");

                            // The job file holds three key=value lines: document, printer and
                            // duplex. Its name follows the pattern print_yyyy-MM-dd_hh-mm-ss.job
                            // in local time.
                            var jobFilename = $"print_{DateTime.Now:yyyy-MM-dd_hh-mm-ss}.job";
                            var jobPath = Path.Combine(_settings.PaperPrintJobPath, jobFilename);
                            // Written after the copy, so the document is already in the folder
                            // when the job file appears.
                            File.WriteAllText(jobPath, content, Encoding.UTF8);

                            Logger.Info($"jobFilename: {jobFilename}");

                            // Job-Wait
                            string exitCode = WaitForVeryPdf(jobPath);
                            // WaitForVeryPdf blocks for at least 10 s. "0" is the only success
                            // code, "x" means no result was found, and any other value is mapped
                            // to a message below.
                            if (exitCode.Equals("0")) {
                                result = true;
                            } else if (exitCode.Equals("x") && HandleBridgeStartup(jobPath)) {
                                // The retry runs detached and the call already reports success;
                                // its outcome, or the exception it ends with, is only logged, and
                                // files are cleaned up unless it also ends with "x".
                                Task.Factory.StartNew(() => {
                                    Logger.Debug("Task: (2nd run) begins.");
                                    // Gives the freshly started bridge 4 s. HandleBridgeStartup
                                    // deleted the first job file, so the same content is written
                                    // again to the same path.
                                    Thread.Sleep(4000);
                                    Logger.Debug("Task: Write job again.");
                                    File.WriteAllText(jobPath, content, Encoding.UTF8);
                                    if (!WaitForVeryPdf(jobPath).Equals("x")) {
                                        Logger.Debug("Task: Clean up");
                                        File.Delete(jobPath);
                                        File.Delete(documentDestFileName);
                                    }
                                    Logger.Debug("Task: (2nd run) ends.");
                                }).ContinueWith(t => Logger.Error(t.Exception.ToString()), TaskContinuationOptions.OnlyOnFaulted);
                                result = true;
                            } else {
                                // Codes not listed here, including free text read from a .failed
                                // file, leave message empty, so the failure carries no text.
                                result = false;
                                switch (exitCode) {
                                    case "-10":
                                        message = _settings.MessageBox_ErrorCode_vPDF10;
                                        break;
                                    case "-101":
                                        message = _settings.MessageBox_ErrorCode_vPDF101;
                                        break;
                                    case "-11":
                                        message = _settings.MessageBox_ErrorCode_vPDF11;
                                        break;
                                    case "-12":
                                        message = _settings.MessageBox_ErrorCode_vPDF12;
                                        break;
                                    case "-13":
                                        message = _settings.MessageBox_ErrorCode_vPDF13;
                                        break;
                                    case "-4":
                                        message = _settings.MessageBox_ErrorCode_vPDF4_Pad;
                                        break;
                                    case "-4000":
                                        message = _settings.MessageBox_ErrorCode_vPDF4000;
                                        break;
                                    case "-5":
                                        message = _settings.MessageBox_ErrorCode_vPDF5;
                                        break;
                                    case "-5000":
                                        message = _settings.MessageBox_ErrorCode_vPDF5000;
                                        break;
                                    case "9":
                                        message = _settings.MessageBox_ErrorCode_vPDF9;
                                        break;
                                    // Reached when the bridge returned no result and could not be
                                    // started, because HandleBridgeStartup returned false.
                                    case "x":
                                        message = _settings.MessageBox_ErrorCode_vPDFx;
                                        break;
                                }
                            }

                            try {
                                // On "x" no cleanup happens here. In the retry case the background
                                // task deletes both files once it gets a result.
                                if (!exitCode.Equals("x")) {
                                    File.Delete(jobPath);
                                    File.Delete(documentDestFileName);
                                }
                            } catch (IOException ioe) {
                                Logger.Error(ioe.ToString());
                            } catch (Exception ex) {
                                Logger.Error(ex.ToString());
                            }
                        } catch (Exception ex) {
                            Logger.Error(ex.ToString());
                            // Errors while copying, writing the job or waiting become a failure
                            // with the print-to-paper message, formatted with the exception text.
                            message = string.Format(_settings.MessageBox_PrintToPaperError, ex.Message);
                            result = false;
                        }
                    }
                }
            } catch (Exception ex) {
                // Catches errors outside the inner try, such as an exception thrown by the folder
                // operations.
                message = ex.Message;
                Logger.Error(ex.ToString());
                result = false;
            }

            if (result) {
                PrinterLogger.Info("Print job handled successfully by bridge.");
                return new OperationResultProxy<bool>(true);
            } else {
                PrinterLogger.Info("Print job handled with failure.");
                return new OperationResultProxy<bool>(false, message, "", "");
            }
        }

        /// <summary>
        /// Returns the input unchanged when Path.GetFileNameWithoutExtension throws, so
        /// RenameDocument still has a string to replace.
        /// </summary>
        private static string GetFileNameWithoutExtension(string filenameOrPath) {
            try {
                return Path.GetFileNameWithoutExtension(filenameOrPath);
            } catch (Exception) {
                return filenameOrPath;
            }
        }

        /// <summary>
        /// Returns true only when the bridge executable exists, the old job file was deleted and
        /// Process.Start did not throw. It does not wait for the started process.
        /// </summary>
        private bool HandleBridgeStartup(string jobPath) {
            Logger.Info("Try to execute Diagnosis PDF Printer Bridge");

            if (File.Exists(_settings.DiagnosisPdfPrinterBridgePath)) {
                try {
                    File.Delete(jobPath);

                    // The working directory is set to the executable's own folder.
                    var processStartInfo = new System.Diagnostics.ProcessStartInfo {
                        WorkingDirectory = Path.GetDirectoryName(_settings.DiagnosisPdfPrinterBridgePath),
                        FileName = _settings.DiagnosisPdfPrinterBridgePath
                    };
                    System.Diagnostics.Process.Start(processStartInfo);
                    return true; // TRY AGAIN
                } catch (Exception ex) {
                    Logger.Warn("Could not start DiagnosisPdfPrinter Bridge.");
                    Logger.Error(ex);
                    return false;
                }
            } else {
                Logger.Warn("Could not start DiagnosisPdfPrinter Bridge: Path to file not valid: " + _settings.DiagnosisPdfPrinterBridgePath);
                return false;
            }
        }

        /// <summary>
        /// A file counts as ready only when it can be opened with no sharing and has a length above
        /// zero. A zero-length file or any open error means keep waiting.
        /// </summary>
        private static bool IsFileReady(string receivedDocument) {
            try {
                using (FileStream inputStream = File.Open(receivedDocument, FileMode.Open, FileAccess.Read, FileShare.None)) {
                    if (inputStream.Length > 0) {
                        return true; // is file ready (readable)
                    } else {
                        return false; // keep waiting.
                    }
                }
            } catch (Exception) {
                return false; // keep waiting
            }
        }

        /// <summary>
        /// Reads the bridge result: job.done holds the exit code, job.failed a failure text, and
        /// job.run marks a job in progress. Returns "x" when none of these yields a result, or when
        /// runChecks further looks (about two minutes) brought none.
        /// </summary>
        private static string WaitForVeryPdf(string jobPath, int runChecks = 12) {
            Logger.Debug("Waiting 10 sec before fetching result.");
            // Each call, recursive ones included, first waits a fixed 10 s.
            Thread.Sleep(10000);

            // The result files are the job path plus a suffix, for example print_….job.done.
            var runFile = jobPath + ".run";
            var resultFile = jobPath + ".done";
            string exitCode = "x";
            try {
                // The text of the .done file is returned as written and compared as a string by
                // the caller.
                exitCode = File.ReadAllText(resultFile);
                Logger.Info($"Job done with exitCode {exitCode}");
                File.Delete(resultFile);
                File.Delete(runFile);
            } catch (FileNotFoundException) {
                Logger.Debug($"Could not find {resultFile}. Checking if job is still processed or failed already.");
                var failFile = jobPath + ".failed";
                try {
                    // The failure text itself becomes the return value. PrintDocument maps it only
                    // if it equals one of its listed codes.
                    exitCode = File.ReadAllText(failFile);
                    Logger.Info("Job failed with message: " + exitCode);
                    File.Delete(failFile);
                    File.Delete(runFile);
                } catch (FileNotFoundException) {
                    Logger.Debug($"Could not find {failFile}. Checking if job is still processed.");
                    // Once runChecks reaches 0, the method stops looking and returns "x".
                    if (runChecks == 0) {
                        Logger.Error($"{jobPath} got no result file from the bridge in time.");
                    } else if (!File.Exists(runFile)) {
                        Logger.Debug($" file is not processed.");
                        Logger.Warn($"{jobPath} is not recognized by Bridge FileSystemWatcher yet. Sometimes this will take up to 60 sec. Will check again in 15 sec.");
                        // Looks for the run file up to five times, 15 s apart, which is 75 s in
                        // all. If the file appears, it recurses with one fewer check; if it never
                        // appears, the method falls through with "x".
                        int doubleCheck = 5;
                        while (doubleCheck > 0) {
                            Thread.Sleep(15000);
                            if (File.Exists(runFile)) {
                                Logger.Info($"{runFile} file is still processed. Wait and try again.");
                                // Each recursive call uses up one of runChecks, so a job whose run
                                // file never goes away ends with "x" instead of waiting forever.
                                return WaitForVeryPdf(jobPath, runChecks - 1);
                            }

                            Logger.Warn($"{jobPath} is not recognized by Bridge FileSystemWatcher yet. Will check again in 15 sec.");
                            doubleCheck--;
                        }
                        Logger.Error($"{jobPath} was not recognized by Bridge FileSystemWatcher");
                    } else {
                        Logger.Info($"{runFile} file is still processed. Wait and try again.");
                        return WaitForVeryPdf(jobPath, runChecks - 1);
                    }
                }
            } catch (Exception ex) {
                // An error after a successful read, such as failing to delete the .done file,
                // keeps the code already read. An error before any read leaves "x".
                Logger.Error(ex.ToString());
            }

            Logger.Info($"ExitCode (only '0' means 'no error') for {runFile}: {exitCode}");

            return exitCode;
        }
    }
}
