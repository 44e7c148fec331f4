/*
 * Looks for an output instruction for a document by reading the .meta files in one configured
 * folder. GetDocumentHandlingSettings lists the files through the scanner, reads each one as text,
 * parses it as JSON and returns the first instruction whose PdfFilename starts with the given
 * name. A file that cannot be read or parsed is logged and skipped, so one bad file does not stop
 * the search. Null means no file matched.
 */
using PdfCenter.Infrastructure.FS;
using SystemInterface.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using Common.Logging;

namespace PdfCenter.Infrastructure.ElveLin
{
    public class OutputInstructionOverwritesExtractor : IOutputInstructionOverwritesExtractor
    {
        private string FilePattern = "*.meta";
        private readonly IFileScanner _fileScanner;
        private readonly IFile _fileInstance;
        private readonly IOutputInstructionOverwritesExtractorSettings _settings;
        private readonly JsonSerializerOptions _jsonOptions;
        private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

        public OutputInstructionOverwritesExtractor(IOutputInstructionOverwritesExtractorSettings settings, IFileScanner fileScanner, IFile fileInstance)
        {
            _settings = settings;
            _fileScanner = fileScanner;
            _fileInstance = fileInstance;
            // Case-insensitive names let keys such as "pdfFilename" or "PDFFILENAME" fill
            // PdfFilename, and trailing commas in hand-written files do not fail the parse.
            _jsonOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, AllowTrailingCommas = true };
        }

        public async Task<DocumentHandlingSettings> GetDocumentHandlingSettings(string fileName)
        {
            Logger.Info("Searching for output instructions at \'" + _settings.OutputInstructionsInputPath + "\' for file \'" + fileName + "\'.");

            var fileList = await _fileScanner.GetAllFilesFromWatchingFolders(new List<string>() { _settings.OutputInstructionsInputPath }, FilePattern);

            foreach (var file in fileList)
            {
                try
                {
                    var fileContent = _fileInstance.ReadAllText(file);
                    DocumentHandlingSettings dto = JsonSerializer.Deserialize<DocumentHandlingSettings>(fileContent, _jsonOptions);
                    // This is a case-sensitive prefix test. For fileName "report", both
                    // "report.pdf" and "report_v2.pdf" match, and the winner depends on scanner
                    // order. A file holding only null yields a null dto and is skipped.
                    if (dto?.PdfFilename != null && dto.PdfFilename.StartsWith(fileName))
                    {
                        // Return first match
                        return dto;
                    }
                }
                catch (System.Exception ex)
                {
                    Logger.Error($"An exception occurred while finding the output instructions for " + fileName + ": " + ex.Message);
                    Logger.Info($"Will continue with next entry from scanner result.");
                }
                
            }

            Logger.Info($"No output instructions found. Will proceed with current user settings.");
            return null;
        }
    }
}
