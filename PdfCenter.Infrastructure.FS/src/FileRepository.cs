/*
 * Connects folder watching, folder scanning and a queue of incoming files behind IFileRepository.
 * The constructor builds the FileWatcherQueue with the internal storage path and the domain
 * services, forwards the queue's copied and size-error events as its own, and starts watching the
 * configured folders at once. Files reach the queue in two ways: a watcher event for each newly
 * created file, or a scan through GetAllFilesFromWatchingFolders followed by EnqueueNewFiles,
 * which skips files already known by source path. ForceEnqueue hands a prepared model straight to
 * the queue, and RunFileWatcherDequeueOperation starts the queue's processing.
 */
using Common.Logging;
using PdfCenter.Domain;
using PdfCenter.Domain.DiagnosisApplication;
using PdfCenter.Domain.DiagnosisFile;
using PdfCenter.Domain.FileSystem;
using PdfCenter.Domain.Model;
using PdfCenter.Infrastructure.FS.IncomingFilesQueue;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace PdfCenter.Infrastructure.FS
{
    public class FileRepository : IFileRepository
    {
        private static readonly ILog Logger =
            LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Named logger, separate from the class logger, that writes a banner for each detected
        /// file.
        /// </summary>
        private static readonly ILog SpecificUploadLogger =
            LogManager.GetLogger("UploadLogger");

        private readonly IFileScanner _fileScanner;
        /// <summary>
        /// Created here rather than injected, so this repository owns the queue.
        /// </summary>
        private readonly FileWatcherQueue _fileWatcherQueue;
        private readonly IFileWatcherSettings _fileWatcherSettings;
        private readonly IFolderOperations _folderOperations;
        private FileWatcherList _fileWatcherList;

        public FileRepository(
            IFileWatcherSettings fileWatcherSettings,
            IUserDataService userDataService,
            IVehicleDataService vehicleDataService,
            IOutputInstructionOverwritesService instructionOverwritesService,
            IFileScanner fileScanner,
            IDiagnosisFilePropertyExtractor diagnosisFilePropertyExtractor,
            IFolderOperations folderOperations)
        {
            Logger.Trace("enter ctor");
            _fileWatcherSettings = fileWatcherSettings;
            _fileScanner = fileScanner;

            _fileWatcherQueue = new FileWatcherQueue(_fileWatcherSettings.InternalStorageForCopiedFiles,
                userDataService, vehicleDataService, instructionOverwritesService,
                diagnosisFilePropertyExtractor);
            // Re-raised with this repository as sender, so subscribers need no reference to the
            // queue; the event args are passed on unchanged.
            _fileWatcherQueue.FileCopiedEvent
                += (sender, args) => { FileCopiedEvent?.Invoke(this, args); };
            _fileWatcherQueue.FileSizeErrorEvent
                += (sender, args) => { FileSizeErrorEvent?.Invoke(this, args); };

            _folderOperations = folderOperations;

            // Runs last in the constructor, after the queue exists and its events are wired,
            // because the watcher handler pushes files into that queue.
            SetupFileWatcher(fileWatcherSettings.FolderListToScan, fileWatcherSettings.FileNameFilter);
        }

        public event EventHandler<FileCopiedEventArgs> FileCopiedEvent;

        public event EventHandler<FileCopiedEventArgs> FileSizeErrorEvent;

        private void SetupFileWatcher(List<string> paths, string filter)
        {
            Logger.Trace("enter SetupFileWatcher");
            var fileWatcherList = new FileWatcherList(paths, filter);
            // Kept in a field, so the watchers live as long as this repository.
            _fileWatcherList = fileWatcherList;
            var watchingResult = fileWatcherList.StartWatching();
            // A failed start is only logged. The constructor still completes, and any paths that
            // did start keep watching.
            if (!watchingResult.Success)
            {
                Logger.Warn(watchingResult.ErrorMessage);
            }

            // Async lambda on an event: the event source does not await it, so an exception thrown
            // while queueing is caught and logged here instead of ending the process.
            fileWatcherList.NewDocumentDetectedEvent += async (sender, args) =>
            {
                SpecificUploadLogger.Info("-----------------------------------------------------------------------");
                SpecificUploadLogger.Info($"New diagnosis file detected: {args.Name}");
                SpecificUploadLogger.Info("-----------------------------------------------------------------------");
                try
                {
                    await _fileWatcherQueue.AddNewCreatedFileToQueueAsync(args.FullPath);
                }
                catch (Exception e)
                {
                    Logger.Error($"Could not queue new file {args.FullPath}.", e);
                }
            };
        }

        public OperationResultProxy<bool> CreateNonExistingDirectory(string directoryDescription, string path,
            int fileOperationTimeout)
        {
            Logger.Trace("enter CreateNonExistingDirectory");
            return _folderOperations.CreateNonExistingDirectory(directoryDescription, path, fileOperationTimeout);
        }

        public async Task EnqueueNewFiles(List<string> allFilesFromFileSystem, List<BaseFileModel> knownFiles)
        {
            Logger.Trace("enter EnqueueNewFiles");
            // Full paths are compared without regard to case. For example, "C:\In\A.PDF" on disk
            // matches a known SourcePath "c:\in\a.pdf" and is skipped. Each disk path is checked
            // against every known file.
            var newFiles = allFilesFromFileSystem.Where(af =>
                    !knownFiles.Any(kf => kf.SourcePath.Equals(af, StringComparison.InvariantCultureIgnoreCase)))
                .ToList();

            foreach (var newFile in newFiles)
            {
                // Awaited one at a time, so files enter the queue in the order the scan returned
                // them: folder by folder, oldest creation time first.
                await _fileWatcherQueue.AddDetectedFileToQueue(newFile);
            }
        }
        public void ForceEnqueue(IncomingDocumentModel model)
        {
            Logger.Trace("enter EnqueueNewFiles");
            _fileWatcherQueue.ForceEnqueue(model);
        }

        public async Task<List<string>> GetAllFilesFromWatchingFolders()
        {
            Logger.Trace("enter GetAllFilesFromWatchingFolders");
            // Uses the same folder list and filter as the watchers, so a scan covers the same
            // files the watchers cover.
            return await _fileScanner.GetAllFilesFromWatchingFolders(
                _fileWatcherSettings.FolderListToScan, _fileWatcherSettings.FileNameFilter);
        }

        public void RunFileWatcherDequeueOperation()
        {
            Logger.Trace("enter RunFileWatcherDequeueOperation");
            _fileWatcherQueue.Run();
        }
    }
}
