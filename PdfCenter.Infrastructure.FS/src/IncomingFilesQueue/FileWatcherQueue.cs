/*
 * Holds detected files as IncomingDocumentModel items in a concurrent queue and drains it when Run
 * is called. For each item whose source file still exists, Run waits until the file is unlocked
 * and either non-empty or marked by a ".ready" file. It then copies the file into the working
 * directory and raises FileCopiedEvent; otherwise it raises FileSizeErrorEvent. Items can be added
 * in three ways: with base metadata only, with current vehicle and user data as well, or as an
 * existing model put back as it is. Run blocks its thread with one-second sleeps.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Common.Logging;
using PdfCenter.Domain;
using PdfCenter.Domain.DiagnosisApplication;
using PdfCenter.Domain.DiagnosisFile;
using PdfCenter.Domain.FileSystem;
using PdfCenter.Domain.Model;

namespace PdfCenter.Infrastructure.FS.IncomingFilesQueue
{
    public class FileWatcherQueue
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private readonly ConcurrentQueue<IncomingDocumentModel> _currentFileWatcherQueue;
        private readonly IDiagnosisFilePropertyExtractor _diagnosisFilePropertyExtractor;
        private readonly IOutputInstructionOverwritesService _instructionOverwritesService;
        private readonly IUserDataService _userDataService;
        private readonly IVehicleDataService _vehicleDataService;
        private readonly string _workingDirectoryPath;
        /// <summary>
        /// Set while Run is draining, so a second Run call returns at once. It is cleared once the
        /// queue is empty.
        /// </summary>
        private bool _dequeueOperationAlreadyStarted;

        public FileWatcherQueue(string workingDirectoryPath, IUserDataService userDataService,
            IVehicleDataService vehicleDataService,
            IOutputInstructionOverwritesService instructionOverwritesService,
            IDiagnosisFilePropertyExtractor diagnosisFilePropertyExtractor)
        {
            Logger.Trace("Configure FileWatcherQueue");
            _workingDirectoryPath = workingDirectoryPath;
            _userDataService = userDataService;
            _vehicleDataService = vehicleDataService;
            _instructionOverwritesService = instructionOverwritesService;
            _diagnosisFilePropertyExtractor = diagnosisFilePropertyExtractor;
            _currentFileWatcherQueue = new ConcurrentQueue<IncomingDocumentModel>();
        }

        public event EventHandler<FileCopiedEventArgs> FileCopiedEvent;
        public event EventHandler<FileCopiedEventArgs> FileSizeErrorEvent;


        public async Task AddDetectedFileToQueue(string detectedFilePath)
        {
            Logger.Trace("enter AddDetectedFileToQueue");
            // Overwrite instructions are looked up per file path before the model is built.
            var overwriteData = await _instructionOverwritesService.GetOutputInstructionOverwriteData(detectedFilePath);
            var builder = new IncomingDocumentBuilder(_diagnosisFilePropertyExtractor);
            var incomingModel = builder.BuildIncomingDocumentModelWithBaseMetadata(detectedFilePath, overwriteData);
            _currentFileWatcherQueue.Enqueue(incomingModel);
            Logger.Info("Added to file watcher queue: " + detectedFilePath);
        }

        public async Task AddNewCreatedFileToQueueAsync(string detectedFilePath)
        {
            Logger.Trace("enter AddNewCreatedFileToQueue");

            // Vehicle and user data are whatever is current when the file is added, so only this
            // path attaches them to the model.
            var vehicleData = await _vehicleDataService.GetCurrentVehicleData();
            var userData = await _userDataService.GetCurrentUserData();
            var overwriteData = await _instructionOverwritesService.GetOutputInstructionOverwriteData(detectedFilePath);
            var builder = new IncomingDocumentBuilder(_diagnosisFilePropertyExtractor);
            var incomingDocumentModel = builder.BuildIncomingDocumentModelWithExtendedMetadata(detectedFilePath, vehicleData, userData, overwriteData);

            _currentFileWatcherQueue.Enqueue(incomingDocumentModel);
            Logger.Info("Added to file watcher queue: " + detectedFilePath);
            Logger.Info(string.Format("Metadata for this file: {0}", incomingDocumentModel.ToString()));

        }

        /// <summary>
        /// Enqueues the model unchanged, keeping every field set earlier, including WorkingPath.
        /// </summary>
        public void ForceEnqueue(IncomingDocumentModel model)
        {
            Logger.Trace("enter ForceEnqueue");
            _currentFileWatcherQueue.Enqueue(model);
            Logger.Info("Added to file watcher queue (again): " + model.SourcePath);
        }

        public void Run()
        {
            if (_dequeueOperationAlreadyStarted)
            {
                return;
            }

            Logger.Trace("enter Run");
            // Items added while draining are handled in this same Run call, because Count is
            // checked again on every pass.
            while (_currentFileWatcherQueue.Count > 0)
            {
                _dequeueOperationAlreadyStarted = true;
                // If TryDequeue returns false, the loop simply checks Count again.
                if (_currentFileWatcherQueue.TryDequeue(out var currentElement))
                {
                    var sourcePathOfCurrentElement = currentElement.SourcePath;
                    // An item without a source path, or whose file has disappeared, is logged and
                    // dropped, and no event is raised for it.
                    if (string.IsNullOrEmpty(sourcePathOfCurrentElement) ||
                        !File.Exists(sourcePathOfCurrentElement))
                    {
                        Logger.Error(
                            "SourcePath is null or file does not exist anymore! Cannot handle dequeued element: " +
                            currentElement.Filename);
                    }
                    else
                    {
                        // The working copy keeps the source file name, so sources with the same
                        // name in different folders go to the same working file, and the copy
                        // overwrites it.
                        var newFilenameInWorkingDirectory = Path.Combine(_workingDirectoryPath,
                            Path.GetFileName(sourcePathOfCurrentElement));
                        try
                        {
                            // DocumentIsReady runs first. Only a file that is still empty after
                            // unlocking goes on to DocumentIsReadyInTime, which can wait about two
                            // more minutes.
                            if (DocumentIsReady(sourcePathOfCurrentElement) ||
                                DocumentIsReadyInTime(sourcePathOfCurrentElement))
                            {
                                File.Copy(sourcePathOfCurrentElement, newFilenameInWorkingDirectory, true);
                                currentElement.WorkingPath = newFilenameInWorkingDirectory;
                                RaiseFileCopiedEvent(currentElement);
                            }
                            else
                            {
                                Logger.Error("Could not find .ready file for '" + sourcePathOfCurrentElement +
                                             "' on time. Will raise file size error event.");
                                RaiseFileSizeErrorEvent(currentElement);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Failures in waiting or copying are only logged; the item is not put
                            // back and no event fires.
                            Logger.Error("Could not copy file from source path to working path!", ex);
                        }
                    }
                }

                Logger.Info("Continue with next file.");
            }

            _dequeueOperationAlreadyStarted = false;
            Logger.Trace("leave method");
        }

        /// <summary>
        /// Sleeps before every check, so it waits at least one pause even for a free file. It polls
        /// until IsFileLocked reports false, with no upper bound.
        /// </summary>
        private static void WaitForAccess(string sourcePathOfCurrentElement, int loopPauseDuration)
        {
            var fileOperations = new FileOperations();
            var isLocked = true;
            while (isLocked)
            {
                System.Threading.Thread.Sleep(loopPauseDuration);
                isLocked = fileOperations.IsFileLocked(sourcePathOfCurrentElement);
            }
        }

        private bool DocumentIsReady(string sourcePathOfCurrentElement)
        {
            var fileInfo = new FileInfo(sourcePathOfCurrentElement);
            WaitForAccess(sourcePathOfCurrentElement, 1000);
            // An unlocked but empty file counts as not ready, which sends the caller on to the
            // ".ready" wait.
            return fileInfo.Length > 0;
        }

        private bool DocumentIsReadyInTime(string sourcePathOfCurrentElement)
        {
            // The marker is the full source path with ".ready" appended, for example "a.pdf"
            // becomes "a.pdf.ready".
            var awaitedReadyFile = sourcePathOfCurrentElement + ".ready";
            var gotReadyFileInTime = false;
            // Up to 120 one-second checks, about two minutes, stopping as soon as the marker
            // exists.
            for (var i = 0; !gotReadyFileInTime && i < 120; i++)
            {
                System.Threading.Thread.Sleep(1000);
                gotReadyFileInTime = File.Exists(awaitedReadyFile);
            }

            if (gotReadyFileInTime)
            {
                WaitForAccess(sourcePathOfCurrentElement, 1000);
                return true;
            }

            // Without a marker, a file that has become non-empty during the wait is still
            // accepted. Only a file that is still empty fails.
            var fileInfo = new FileInfo(sourcePathOfCurrentElement);
            if (fileInfo.Length == 0)
            {
                return false;
            }

            WaitForAccess(sourcePathOfCurrentElement, 1000);
            return true;
        }

        /// <summary>
        /// Handlers run synchronously on the Run thread, so they finish before the next item is
        /// dequeued.
        /// </summary>
        private void RaiseFileCopiedEvent(IncomingDocumentModel model)
        {
            FileCopiedEvent?.Invoke(this, new FileCopiedEventArgs(model));
        }

        private void RaiseFileSizeErrorEvent(IncomingDocumentModel model)
        {
            FileSizeErrorEvent?.Invoke(this, new FileCopiedEventArgs(model));
        }
    }
}
