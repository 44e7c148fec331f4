/*
 * Queues files to be written to the user's PDF output folder and raises events for each stage.
 * Adding a file raises a queued event. Run drains the queue on its own thread, raising a dequeued
 * event and pausing one second before each save. A save works out and creates the target folder,
 * picks a file name (through the caller's callback when freestyle naming is configured), tries to
 * combine the working PDF with its note, and copies the combined file or the plain working file to
 * the target. Each failure adds an incident to the model and raises a failure event.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Common.Logging;
using PdfCenter.Domain;
using PdfCenter.Domain.FileSystem;
using PdfCenter.Domain.Model;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.Domain.Queue;
using PdfCenter.Infrastructure.PortableDocuments;

namespace PdfCenter.Infrastructure.FS.SaveToDiskQueue
{
    public class SaveToDiskQueue : ISaveToDiskQueue, ISaveFileToDiskQueueEvents
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        /// <summary>
        /// Named logger that records each file's save outcome apart from the general log.
        /// </summary>
        private static readonly ILog SpecificSaveLogger = LogManager.GetLogger("SaveToDiskLogger");
        private readonly ConcurrentQueue<BaseFileModel> _currentQueue;
        private readonly IFolderOperations _folderOperations;
        private readonly IDocumentCombineService _documentCombineService;
        private readonly IRequiredDocumentMetaDataInspector _requiredDocumentMetaDataInspector;
        private readonly ISaveToDiskQueueSettings _queueSettings;
        private readonly TargetFileNameHelper _targetFileNameHelper;
        private readonly TargetFolderHelper _targetFolderHelper;
        private readonly UserSettingsSingleton _userSettings;
        /// <summary>
        /// Re-entry guard for Run: a call made while draining returns at once, and the flag clears
        /// when the queue is empty.
        /// </summary>
        private bool _dequeueOperationAlreadyStarted;

        public SaveToDiskQueue(UserSettingsSingleton userSettings, ISaveToDiskQueueSettings queueSettings,
            IFolderOperations folderOperations, IRequiredDocumentMetaDataInspector requiredDocumentMetaDataInspector, IDocumentCombineService documentCombineService)
        {
            _userSettings = userSettings;
            _queueSettings = queueSettings;
            _currentQueue = new ConcurrentQueue<BaseFileModel>();
            _targetFolderHelper = new TargetFolderHelper(userSettings, folderOperations);
            _targetFileNameHelper = new TargetFileNameHelper(userSettings);
            _folderOperations = folderOperations;
            _requiredDocumentMetaDataInspector = requiredDocumentMetaDataInspector;
            _documentCombineService = documentCombineService;
        }

        public event EventHandler<DiagnosisFileUpdatedEventArgs> FileDequeuedForSavingToDisk;
        public event EventHandler<DiagnosisFileUpdatedEventArgs> FileQueuedForSavingToDisk;
        public event EventHandler<FileSavedEventArgs> FileSavedToDisk;
        public event EventHandler<DequeueOperationFailedEventArgs> FileSaveToDiskFailure;
        public event EventHandler<DiagnosisFileUpdatedEventArgs> UserInputNeededForSaveToDiskFreestyleOption;
        public event EventHandler<BaseFileEventArgs> GotUserInputForSaveToDiskFreestyleOption;

        public void AddDiagnosisFileListToQueue(List<BaseFileModel> baseFileModels)
        {
            Logger.Trace("enter AddDiagnosisFileListToQueue");
            // Enqueues the models in list order, raising one queued event for each.
            baseFileModels.ForEach(AddDiagnosisFileToQueue);
        }

        public void AddDiagnosisFileToQueue(BaseFileModel baseFileModel)
        {
            Logger.Trace("enter AddDiagnosisFileToQueue");

            _currentQueue.Enqueue(baseFileModel);
            SpecificSaveLogger.Info("Added to 'save to disk' queue: " + baseFileModel.Filename);
            // Raised after Enqueue and carries only the model Id.
            RaiseDiagnosisFileQueuedToSaveToDiskEvent(baseFileModel.Id);
        }

        /// <summary>
        /// The callback runs on this thread and must return the model to save; its result replaces
        /// the current element for naming and the rest of the save.
        /// </summary>
        public void Run(Func<BaseFileModel, BaseFileModel> getUserInputForSaveToDiskFreestyleOption)
        {
            if (_dequeueOperationAlreadyStarted)
            {
                return;
            }

            Logger.Trace("enter Run");
            while (_currentQueue.Count > 0)
            {
                _dequeueOperationAlreadyStarted = true;
                if (_currentQueue.TryDequeue(out var currentElement))
                {
                    // The dequeued event fires before the one-second pause and the save, so
                    // listeners see the item leave the queue first.
                    RaiseDiagnosisFileDequeuedForSavingToDiskEvent(currentElement.Id);
                    Thread.Sleep(1000);
                    TrySaveFileToDisk(currentElement, getUserInputForSaveToDiskFreestyleOption);
                }
            }

            _dequeueOperationAlreadyStarted = false;
        }

        private void TrySaveFileToDisk(BaseFileModel currentElement, Func<BaseFileModel, BaseFileModel> getUserInputForSaveToDiskFreestyleOption)
        {
            // The folder is derived from received date, vehicle id, configured output path and
            // order number, following the selected folder system option.
            var targetPath =
                _targetFolderHelper.GetTargetPathForSelectedFolderSystemOption(currentElement.ReceivedDate,
                    currentElement.VehicleId, _userSettings.CurrentSettings.PdfOutputPath, currentElement.OrderNumber);
            var operationResultProxyCreateDirectory =
                _folderOperations.CreateNonExistingDirectory("PDFTargetOutputPath", targetPath, 5000);
            if (operationResultProxyCreateDirectory.Success)
            {
                try
                {
                    // A file whose save still needs completing reuses its earlier name, so resaving
                    // overwrites the same target instead of asking for a name again.
                    var lastUsedFilename = currentElement.SavedState == SaveState.UserActionRequired
                        ? currentElement.LastUsedFilename
                        : string.Empty;
                    // A whitespace-only last name counts as none, so a new name is built.
                    if (string.IsNullOrWhiteSpace(lastUsedFilename))
                    {
                        if (_userSettings.CurrentSettings.PdfOutputFileNameStructure ==
                            FileNameStructure.Freestyle)
                        {
                            
                            // Order matters: the needed-input event fires, then the callback's
                            // model replaces currentElement, then the got-input event carries that
                            // updated model.
                            RaiseUserInputNeededForSaveToDiskFreestyleOptionEvent(currentElement.Id);
                            currentElement = getUserInputForSaveToDiskFreestyleOption(currentElement);
                            RaiseGotUserInputForSaveToDiskFreestyleOptionEvent(currentElement);
                        }

                        Logger.Debug("Getting target file name...");
                        // Reads Filename, LastUsedFilename and OrderNumber from the model returned
                        // by the callback, when freestyle naming produced a new one.
                        var targetFileName = _targetFileNameHelper.GetTargetFileName(currentElement.Filename,
                            currentElement.LastUsedFilename, currentElement.OrderNumber,
                            _queueSettings.Separator);
                        // The helper's name goes through GetValidFileName before it is used for
                        // the copy and for logging.
                        lastUsedFilename = FileNameExtensions.GetValidFileName(targetFileName); 
                        
                        Logger.Debug("...'" + lastUsedFilename + "'");
                    }

                    // The combine result decides the copy source: the combined file when it
                    // succeeded, otherwise the unchanged working file.
                    var combineOperationResult = _documentCombineService.Combine(currentElement.WorkingPath, currentElement.Note);
                    var copyOperationResult = FileOperations.CopyDocumentTo(combineOperationResult.Success ? combineOperationResult.Result : currentElement.WorkingPath, targetPath, lastUsedFilename, true); 
                    if (copyOperationResult.Success)
                    {
                        // A copy without the note pages still counts as saved. The last event
                        // argument marks the missing notes, and withIoException is false on every
                        // success path.
                        if (!combineOperationResult.Success)
                        {
                            SpecificSaveLogger.Info("Save successful for '" + currentElement.Filename + "' but without note pages.");
                            RaiseDiagnosisFileSavedToDiskEvent(currentElement.Id, copyOperationResult.SuccessMessage, false, true);
                        }
                        else
                        {
                            SpecificSaveLogger.Info("Save successful for '" + currentElement.Filename + "'.");
                            RaiseDiagnosisFileSavedToDiskEvent(currentElement.Id, copyOperationResult.SuccessMessage, false, false);
                        }
                    }
                    else
                    {
                        SpecificSaveLogger.Error("Save failed: " + currentElement.Filename);
                            
                        // Builds the incident from the current time, the copy's error message and
                        // the Saving operation type.
                        var incident = new IncidentModel(DateTime.Now, copyOperationResult.ErrorMessage,
                            FailedOperationType.Saving, 0);
                        var currentElementIncidents = currentElement.Incidents;
                        // The failure event receives the model's Incidents after this addition, so
                        // earlier incidents travel with it.
                        currentElementIncidents.Add(incident);
                        Logger.Error("Details: " + incident.FailureMessage);
                        SpecificSaveLogger.Error("Details: " + incident.FailureMessage);
                        RaiseDiagnosisFileSaveToDiskFailureEvent(currentElement.Id, currentElementIncidents);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from naming, the callback, combining or copying ends here and
                    // is reported like a failed copy, using the exception message.
                    Logger.Error(ex.ToString());

                    Logger.Error("Save failed: " + currentElement.Filename);
                    SpecificSaveLogger.Error("Save failed: " + currentElement.Filename);
                        
                    var incident = new IncidentModel(DateTime.Now, ex.Message,
                        FailedOperationType.Saving, 0);
                    var currentElementIncidents = currentElement.Incidents;
                    currentElementIncidents.Add(incident);
                    Logger.Error("Details: " + incident.FailureMessage);
                    SpecificSaveLogger.Error("Details: " + incident.FailureMessage);

                    RaiseDiagnosisFileSaveToDiskFailureEvent(currentElement.Id, currentElementIncidents);
                }
            }
            else
            {
                // Reached when the target directory could not be created. The incident takes the
                // directory operation's error message.
                Logger.Error("Save failed: " + currentElement.Filename);
                SpecificSaveLogger.Error("Save failed: " + currentElement.Filename);
                    
                var incident = new IncidentModel(DateTime.Now, operationResultProxyCreateDirectory.ErrorMessage,
                    FailedOperationType.Saving, 0);
                var currentElementIncidents = currentElement.Incidents;
                currentElementIncidents.Add(incident);
                Logger.Error("Details: " + incident.FailureMessage);
                SpecificSaveLogger.Error("Details: " + incident.FailureMessage);
                RaiseDiagnosisFileSaveToDiskFailureEvent(currentElement.Id, currentElementIncidents);
            }
        }

        private void RaiseDiagnosisFileDequeuedForSavingToDiskEvent(int currentElementId)
        {
            Logger.Trace("enter RaiseDiagnosisFileDequeuedForSavingToDiskEvent");
            FileDequeuedForSavingToDisk?.Invoke(this, new DiagnosisFileUpdatedEventArgs(currentElementId, false, null));
        }

        private void RaiseDiagnosisFileQueuedToSaveToDiskEvent(int currentElementId)
        {
            Logger.Trace("enter RaiseDiagnosisFileQueuedToSaveToDiskEvent");
            FileQueuedForSavingToDisk?.Invoke(this, new DiagnosisFileUpdatedEventArgs(currentElementId, false, null));
        }

        /// <summary>
        /// targetPath receives the copy's SuccessMessage. The two flags tell listeners whether an
        /// I/O problem or missing notes affected the save.
        /// </summary>
        private void RaiseDiagnosisFileSavedToDiskEvent(int currentElementId, string targetPath, bool withIoException, bool withNotesException)
        {
            Logger.Trace("enter RaiseDiagnosisFileSavedToDiskEvent");
            FileSavedToDisk?.Invoke(this, new FileSavedEventArgs(currentElementId, targetPath, withIoException, withNotesException));
        }

        private void RaiseUserInputNeededForSaveToDiskFreestyleOptionEvent(int currentElementId)
        {
            Logger.Trace("enter RaiseUserInputNeededForSaveToDiskFreestyleOptionEvent");
            UserInputNeededForSaveToDiskFreestyleOption?.Invoke(this,
                new DiagnosisFileUpdatedEventArgs(currentElementId, false, null));
        }

        private void RaiseDiagnosisFileSaveToDiskFailureEvent(int currentElementId,
            List<IncidentModel> currentElementIncidents)
        {
            Logger.Trace("enter RaiseDiagnosisFileSaveToDiskFailureEvent");
            FileSaveToDiskFailure?.Invoke(this,
                new DequeueOperationFailedEventArgs(currentElementId, currentElementIncidents));
        }

        private void RaiseGotUserInputForSaveToDiskFreestyleOptionEvent(BaseFileModel currentElement)
        {
            Logger.Trace("enter RaiseGotUserInputForSaveToDiskFreestyleOptionSetEvent");
            GotUserInputForSaveToDiskFreestyleOption?.Invoke(this,
                new BaseFileEventArgs(currentElement, false));
        }
    }
}
