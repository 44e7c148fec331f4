using Common.Logging;
using PdfCenter.Domain;
using PdfCenter.Domain.Model;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.Domain.Queue;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Exceptions;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Models;
using PdfCenter.Infrastructure.PortableDocuments;
using PdfCenter.Infrastructure.SingleSignOn;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using EvlelixOpenIdConnect.Exceptions;

namespace PdfCenter.Infrastructure.Cloud.UploadQueue
{
    /// <summary>
    ///     UploadQueue handles the upload to the Garritec document service, It also handles the case of an error condition by
    ///     generating the appropriate incident in the queue entry.
    /// </summary>
    public class UploadQueue : IUploadQueue, IUploadQueueEvents
    {
        private readonly ConcurrentQueue<BaseFileModel> _currentQueue;
        private readonly ILogoutService _logoutService;
        private readonly IDocumentCombineService _documentCombineService;
        private readonly IUploadQueueSettings _uploadQueueSettings;
        private readonly IGarritecDocumentUploadService _garritecDocumentUploadService;
        /// <summary>
        /// Logger for general tracing; upload outcomes go to the separate named "UploadLogger"
        /// below.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        // trace logger only
        private static readonly ILog SpecificUploadLogger = LogManager.GetLogger("UploadLogger");

        // a flag to check if the Run method is active
        private bool _dequeueOperationAlreadyStarted;

        /// <summary>
        /// Initialize new instance of UploadQueue class
        /// </summary>
        /// <param name="uploadQueueSettings">Different settings for upload queue</param>
        /// <param name="garritecDocumentUploadService">Garritec document upload service</param>
        /// <param name="logoutService">Service for SSO logout</param>
        /// <param name="documentCombineService">Service that creates new pdf document from diagnosis report and optional note pdf document</param>
        public UploadQueue(IUploadQueueSettings uploadQueueSettings,
                            IGarritecDocumentUploadService garritecDocumentUploadService,
                            ILogoutService logoutService,
                            IDocumentCombineService documentCombineService)
        {
            Logger.Trace("Configure UploadQueue");
            _uploadQueueSettings = uploadQueueSettings;
            _currentQueue = new ConcurrentQueue<BaseFileModel>();
            _garritecDocumentUploadService = garritecDocumentUploadService;
            _logoutService = logoutService;
            _documentCombineService = documentCombineService;
        }

        /// <summary>
        ///     FileDequeuedForUploading is an event to signal external observers that a file has been dequeued from the upload
        ///     queue for further processing.
        /// </summary>
        public event EventHandler<DiagnosisFileUpdatedEventArgs> FileDequeuedForUploading;

        /// <summary>
        ///     FileQueuedForUploading is an event to signal external observers that a Diagnosis file has been queued for
        ///     upload.
        /// </summary>
        public event EventHandler<DiagnosisFileUpdatedEventArgs> FileQueuedForUploading;

        /// <summary>
        ///     FileUploaded is an event that is raised when the upload of a Diagnosis file was successful.
        /// </summary>
        public event EventHandler<DiagnosisFileUpdatedEventArgs> FileUploaded;

        /// <summary>
        ///     FileUploadFailure is an event that is raised when an error has occurred during the upload.
        /// </summary>
        public event EventHandler<UploadFailedEventArgs> FileUploadFailure;

        /// <summary>
        ///     UploadFallbackValuesSet is an event signal external observers that fallback upload values have been set.
        /// </summary>
        public event EventHandler<BaseFileEventArgs> UploadFallbackValuesSet;

        /// <summary>
        ///     Adds all kind of supported file types like SPDF, XDS and E2E to the upload queue.
        ///     They will need to be later retrieved from the queue for processing.
        /// </summary>
        /// <param name="baseFileModels">The list of BaseFileModels to be added to the queue.</param>
        public void AddDiagnosisFileListToQueue(List<BaseFileModel> baseFileModels)
        {
            Logger.Trace("enter AddDiagnosisFileListToQueue");
            baseFileModels.ForEach(AddDiagnosisFileToQueue);
        }

        /// <summary>
        ///     Adds one kind of supported file type like SPDF, XDS and E2E to the upload queue.
        ///     It will need to be later retrieved from the queue for processing.
        /// </summary>
        /// <param name="baseFileModel">The BaseFileModel to be added to the queue.</param>
        public void AddDiagnosisFileToQueue(BaseFileModel baseFileModel)
        {
            Logger.Trace("enter AddDiagnosisFileToQueue");
            // The queue is concurrent, so files may be added while Run is draining it; they are
            // picked up in the same loop.
            _currentQueue.Enqueue(baseFileModel);
            SpecificUploadLogger.Info("Added to upload queue: " + baseFileModel.Filename);
            // Raised after enqueueing, so a handler that starts Run will find this file in the
            // queue.
            RaiseDiagnosisFileQueuedForUploadEvent(baseFileModel.Id);
        }

        /// <summary>
        ///     The main task of retrieving templates from the upload queue, performing
        ///     the upload to the Garritec document service and handling of errors during upload (incident handling).   
        /// </summary>
        /// <param name="handleUploadQueueError">Callback function for handling an upload queue error</param>
        /// <returns>Task object</returns>
        public async Task Run(Func<BaseFileModel, Task<BaseFileModel>> handleUploadQueueError)
        {
            // The flag is a plain bool with no lock, so two callers that check it at the same
            // moment can both pass; callers are expected to serialize Run.
            if (_dequeueOperationAlreadyStarted)
            {
                return;
            }

            Logger.Trace("enter Run");
            
            // Loops until the queue is empty, including files added during earlier uploads.
            while (_currentQueue.Count > 0)
            {
                // Set inside the loop, so an empty queue leaves the flag false and Run returns at
                // once.
                _dequeueOperationAlreadyStarted = true;
                // Get the next Queue element from the queue.
                if (_currentQueue.TryDequeue(out var currentElement))
                {
                    RaiseDiagnosisFileDequeuedEvent(currentElement.Id);

                    // check if current queue entry shall be uploaded to 
                    // Garritec Document Service
                    var useGarritecDocumentService = _uploadQueueSettings.UseGarritecDocumentService;
                    // With the setting off, dequeued files are dropped with only the dequeued
                    // event and no upload or incident.
                    if (useGarritecDocumentService)
                    {
                        await Upload(currentElement, handleUploadQueueError);
                    }
                }

                Logger.Info("Continue with next file.");
            }

            // Cleared only after a normal exit; Upload catches every exception, so one file's
            // failure does not leave the flag stuck.
            _dequeueOperationAlreadyStarted = false;
            Logger.Trace("leave Run");
        }

        /// <summary>
        /// Appends to the element's own incident list when it exists, so the returned list may be
        /// the same instance the model holds.
        /// </summary>
        private static List<IncidentModel> AddNewIncident(string failureMessage, BaseFileModel currentElement)
        {
            IncidentModel newUploadQueueError = new(DateTime.Now, failureMessage, FailedOperationType.Uploading);
            var currentElementIncidents = currentElement.Incidents ?? new List<IncidentModel>();
            currentElementIncidents.Add(newUploadQueueError);
            return currentElementIncidents;
        }

        /// <summary>
        ///     With the injected Upload configuration parameters the diagnosis files are uploaded to the target cloud service.
        ///     In the case of an upload error the queue entry is updated with an upload incident.
        /// </summary>
        /// <param name="currentElement">The queue element with the file to upload.</param>
        /// <param name="handleUploadQueueError">Callback function for handling an upload queue error</param>
        private async Task Upload(BaseFileModel currentElement, Func<BaseFileModel, Task<BaseFileModel>> handleUploadQueueError)
        {
            try
            {
                var filePathForUpload = currentElement.WorkingPath;
                // If combining with the note fails, the upload still goes ahead with the unmerged
                // working file.
                var combineResult = _documentCombineService.Combine(currentElement.WorkingPath, currentElement.Note);
                if (combineResult.Success)
                {
                    filePathForUpload = combineResult.Result;
                }

                var currentUploadResult = await UploadToGarritecDocumentServiceWithGasOidc(currentElement, filePathForUpload, handleUploadQueueError);
                if (currentUploadResult.Success)
                {
                    // A successful upload without the note still counts as uploaded, but it
                    // carries an incident that records the combine error.
                    if (!combineResult.Success)
                    {
                        // still success upload, but add an incident, because includes note pdf was not possible 
                        SpecificUploadLogger.Info($"Upload successful for '{currentElement.Filename}' but without note pages.");
                        var currentElementIncidents = AddNewIncident(combineResult.ErrorMessage, currentElement);
                        RaiseDiagnosisFileUploadedEvent(currentElement.Id, true, currentElementIncidents);
                        return;
                    }

                    SpecificUploadLogger.Info($"Upload successful for '{currentElement.Filename}'");
                    RaiseDiagnosisFileUploadedEvent(currentElement.Id);
                    return;
                }

                SpecificUploadLogger.Error($"Upload failed: {currentElement.Filename}");
                var failureMessage = currentUploadResult.ToFailureMessage();
                SpecificUploadLogger.Error(failureMessage);
                var uploadFailureIncidents = AddNewIncident(failureMessage, currentElement);

                // Status 0 means no HTTP response was received, for example a connection failure,
                // and is reported as RequestTimeout.
                if (currentUploadResult.ResponseStatusCode == 0)
                {
                    SpecificUploadLogger.Info("Invoke event 'FileUploadFailure' to inform application about this incident.");
                    RaiseDiagnosisFileUploadFailedEvent(currentElement.Id, uploadFailureIncidents, UploadErrorType.RequestTimeout);
                    return;
                }

                // These codes are seen here only after the one token refresh and retry in the
                // upload service has also been refused.
                if ((currentUploadResult.ResponseStatusCode == HttpStatusCode.Unauthorized) 
                    || (currentUploadResult.ResponseStatusCode == HttpStatusCode.Forbidden))
                {
                    SpecificUploadLogger.Info("Performing Soft SSO Logout.");
                    // Soft logout drops the current sign-on state so the next attempt has to
                    // authenticate again.
                    await _logoutService.SoftLogout();
                    SpecificUploadLogger.Info("Invoke event 'FileUploadFailure' to inform application about this incident.");
                    RaiseDiagnosisFileUploadFailedEvent(currentElement.Id, uploadFailureIncidents, UploadErrorType.InsufficientAccessNeedLogout);
                    return;
                    
                }
                
                // important to remember status code and pass information higher into stack - see UploadQueueViewModel 
                SpecificUploadLogger.Info("Invoke event 'FileUploadFailure' to inform application about this incident.");
                // Only this path passes the status code on, so listeners can react to the specific
                // HTTP error.
                RaiseDiagnosisFileUploadFailedEvent(currentElement.Id, uploadFailureIncidents, UploadErrorType.ApiExceptionDocumentRejected, currentUploadResult.ResponseStatusCode);
            }
            catch (TokenRefreshException)
            {
                SpecificUploadLogger.Error($"Upload failed: {currentElement.Filename}");
                var failureMessage = "Valid user authentication missing.";
                SpecificUploadLogger.Error(failureMessage);
                var currentElementIncidents = AddNewIncident(failureMessage, currentElement);
                
                SpecificUploadLogger.Info("Invoke event 'FileUploadFailure' to inform application about this incident.");
                RaiseDiagnosisFileUploadFailedEvent(currentElement.Id, currentElementIncidents, UploadErrorType.AuthenticationMissing); 
            }
            catch (LogoutFailedException)
            {
                SpecificUploadLogger.Error($"Upload failed: {currentElement.Filename}");
                var failureMessage = "Current available token cannot access the endpoint. We tried to delete it via Logout(), but that failed.";
                SpecificUploadLogger.Error(failureMessage);
                var currentElementIncidents = AddNewIncident(failureMessage, currentElement);
                
                SpecificUploadLogger.Info("Invoke event 'FileUploadFailure' to inform application about this incident.");
                RaiseDiagnosisFileUploadFailedEvent(currentElement.Id, currentElementIncidents, UploadErrorType.InsufficientAccessNeedLogout);
            }
            catch(GarritecDocInputException ex)
            {
                SpecificUploadLogger.Error($"Upload failed: {currentElement.Filename}");
                var failureMessage = $"Could not create an GarritecDocInput object for document {currentElement.Filename}! " + ex.Message;
                SpecificUploadLogger.Error(failureMessage);
                SpecificUploadLogger.Info("Invoke event 'FileUploadFailure' to inform application about this incident.");

                List<IncidentModel> currentElementIncidents = AddNewIncident(failureMessage, currentElement);
                RaiseDiagnosisFileUploadFailedEvent(currentElement.Id, currentElementIncidents, UploadErrorType.RequiredDataMissingError);
            }
            catch (Exception ex)
            {
                SpecificUploadLogger.Error($"Upload failed: {currentElement.Filename}");
                SpecificUploadLogger.Error("Unhandled Exception occurred during upload.", ex);
                var failureMessage = "Message: " + ex.Message;
                SpecificUploadLogger.Info("Invoke event 'FileUploadFailure' to inform application about this incident.");
                var currentElementIncidents = AddNewIncident(failureMessage, currentElement);
                RaiseDiagnosisFileUploadFailedEvent(currentElement.Id, currentElementIncidents, UploadErrorType.Unknown);
            }
        }

        /// <summary>
        ///     Uploads the Diagnosis edition file from the passed currentElement to the Garritec document service.
        /// </summary>
        /// <param name="currentElement">The queue element with the file to upload.</param>
        /// <param name="documentLocation">Location of the PDF document to upload.</param>
        /// <param name="handleUploadQueueError">Callback function for handling an upload queue error.</param>
        private async Task<UploadResult> UploadToGarritecDocumentServiceWithGasOidc(BaseFileModel currentElement, string documentLocation, Func<BaseFileModel, Task<BaseFileModel>> handleUploadQueueError)
        {
            // If required fields are missing, the callback supplies completed data; its returned
            // model replaces the element for the upload.
            if (currentElement.CheckDocumentOnRequiredFields(out _) == false)
            {
                SpecificUploadLogger.Warn($"Required fields check failed for document with id {currentElement.Id}. Need to ask for data completion before uploading document.");
                currentElement = await handleUploadQueueError(currentElement);
                // Raised so observers can persist the fallback values entered for this document.
                RaiseFallbackValuesSetEvent(currentElement);
            }

            return await _garritecDocumentUploadService.UploadDocument(currentElement, documentLocation);
        }

        private void RaiseDiagnosisFileDequeuedEvent(int currentElementId)
        {
            Logger.Trace("enter RaiseDiagnosisFileDequeuedEvent");
            FileDequeuedForUploading?.Invoke(this, new DiagnosisFileUpdatedEventArgs(currentElementId));
        }

        private void RaiseDiagnosisFileQueuedForUploadEvent(int currentElementId)
        {
            Logger.Trace("enter RaiseDiagnosisFileQueuedForUploadEvent");
            FileQueuedForUploading?.Invoke(this, new DiagnosisFileUpdatedEventArgs(currentElementId));
        }

        private void RaiseDiagnosisFileUploadedEvent(int currentElementId, bool withNotesException = false, List<IncidentModel> currentElementIncidents = null)
        {
            Logger.Trace("enter RaiseDiagnosisFileUploadedEvent");
            FileUploaded?.Invoke(this, new DiagnosisFileUpdatedEventArgs(currentElementId, withNotesException, currentElementIncidents));
        }

        private void RaiseDiagnosisFileUploadFailedEvent(int currentElementId,
            List<IncidentModel> currentElementIncidents,
            UploadErrorType uploadError)
        {
            Logger.Trace("enter RaiseDiagnosisFileUploadFailedEvent");
            FileUploadFailure?.Invoke(this, new UploadFailedEventArgs(currentElementId, currentElementIncidents, uploadError));
        }

        private void RaiseDiagnosisFileUploadFailedEvent(int currentElementId,
            List<IncidentModel> currentElementIncidents,
            UploadErrorType uploadError,
            HttpStatusCode? resultResponseStatusCode)
        {
            Logger.Trace("enter RaiseDiagnosisFileUploadFailedEvent");
            FileUploadFailure?.Invoke(this, new UploadFailedEventArgs(currentElementId, currentElementIncidents, uploadError, resultResponseStatusCode));
        }

        private void RaiseFallbackValuesSetEvent(BaseFileModel currentElement)
        {
            Logger.Trace("enter RaiseFallbackValuesSetEvent");
            UploadFallbackValuesSet?.Invoke(this, new BaseFileEventArgs(currentElement));
        }
    }
}
