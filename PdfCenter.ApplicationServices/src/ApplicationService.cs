/*
 * Coordinates document records between the file watcher, the save-to-disk and upload queues,
 * callers that report printing, and the settings store. The constructor subscribes to events from
 * the file repository and both queues. Most handlers and public methods follow one pattern: load
 * the DiagnosisFile row by id, change its state, dates, notes or incidents, call Update, read the
 * row back, map it to a BaseFileModel and raise DocumentEntryUpdatedInDatabase. An in-memory list
 * of ids sent to the printer ties FilePrinting, FilePrinted and FilePrintFailed to
 * SynchronizePrinterSettings, which does nothing while that list holds any id. Settings changes
 * are persisted first, then pushed to the singleton, the system default printer and the published
 * configurations.
 */
using Common.Logging;
using PdfCenter.Domain;
using PdfCenter.Domain.FileSystem;
using PdfCenter.Domain.Model;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.Domain.Network;
using PdfCenter.Domain.Queue;
using PdfCenter.Infrastructure.Database;
using PdfCenter.Infrastructure.Database.DTO;
using PdfCenter.Infrastructure.OperatingSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PdfCenter.ApplicationServices
{
	public class ApplicationService : IApplicationService
	{
		/// <summary>
		/// The logger is created once in the static initializer and named after the declaring type,
		/// ApplicationService.
		/// </summary>
		private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);
		private readonly IConfigurationPublisher _configurationPublisher;
		private readonly IDefaultPrinter _defaultPrinter;
		private readonly IDiagnosisFileRepository _diagnosisFileRepository;
		private readonly IFileRepository _fileRepository;
		private readonly IFileRepositoryMapper _fileRepositoryMapper;
		private readonly INetworkChecker _networkChecker;
		private readonly IUserSettingsRepository _userSettingsRepository;
		private readonly IUserSettingsRepositoryMapper _userSettingsRepositoryMapper;
		private readonly UserSettingsSingleton _userSettingsSingleton;
		/// <summary>
		/// Holds the ids of documents that FilePrinting has marked as printing and that FilePrinted
		/// or FilePrintFailed has not yet removed. It lives only in memory, so it starts empty for
		/// each new instance.
		/// </summary>
		private List<int> _documentsSentToPrinter = new List<int>();

		/// <summary>
		/// The two queue event sources are not stored in fields; they are used only to subscribe
		/// here. No subscription is removed in the code shown, so each event source keeps a
		/// delegate pointing to this instance.
		/// </summary>
		public ApplicationService(IFileRepository fileRepository, IDiagnosisFileRepository diagnosisFileRepository,
			INetworkChecker networkChecker, IFileRepositoryMapper fileRepositoryMapper,
			IUserSettingsRepository userSettingsRepository,
			IUserSettingsRepositoryMapper userSettingsRepositoryMapper,
			UserSettingsSingleton userSettingsSingleton,
			ISaveFileToDiskQueueEvents saveToDiskQueueEvents,
			IDefaultPrinter defaultPrinter,
			IConfigurationPublisher configurationPublisher,
			IUploadQueueEvents uploadQueueEvents
		)
		{
			Logger.Trace("enter ctor");
			_fileRepository = fileRepository;
			_diagnosisFileRepository = diagnosisFileRepository;
			_userSettingsRepository = userSettingsRepository;
			_userSettingsRepositoryMapper = userSettingsRepositoryMapper;
			_userSettingsSingleton = userSettingsSingleton;
			_defaultPrinter = defaultPrinter;
			_configurationPublisher = configurationPublisher;
			_networkChecker = networkChecker;
			_fileRepositoryMapper = fileRepositoryMapper;

			_fileRepository.FileCopiedEvent += Handle_FileRepository_FileCopiedEvent;
			_fileRepository.FileSizeErrorEvent += Handle_FileRepository_FileSizeErrorEvent;

			uploadQueueEvents.FileQueuedForUploading += Handle_UploadQueue_FileQueuedEvent;
			uploadQueueEvents.FileDequeuedForUploading += Handle_UploadQueue_FileDequeuedForUploadingEvent;
			uploadQueueEvents.FileUploaded += Handle_UploadQueue_FileUploadedEvent;
			uploadQueueEvents.FileUploadFailure += Handle_UploadQueue_FileUploadFailureEvent;
			uploadQueueEvents.UploadFallbackValuesSet += Handle_UploadQueue_FileFallbackValuesSetEvent;

			saveToDiskQueueEvents.FileQueuedForSavingToDisk += Handle_SaveFileToDiskQueue_FileQueuedEvent;
			saveToDiskQueueEvents.FileDequeuedForSavingToDisk +=
				Handle_SaveFileToDiskQueue_FileDequeuedForSavingToDiskEvent;
			saveToDiskQueueEvents.FileSavedToDisk += Handle_SaveFileToDiskQueue_FileSavedToDiskEvent;
			saveToDiskQueueEvents.FileSaveToDiskFailure += Handle_SaveFileToDiskQueue_FileSaveToDiskFailureEvent;
			saveToDiskQueueEvents.UserInputNeededForSaveToDiskFreestyleOption +=
				Handle_SaveFileToDiskQueue_UserInputNeededForSaveToDiskFreestyleOption;
			saveToDiskQueueEvents.GotUserInputForSaveToDiskFreestyleOption +=
				Handle_SaveFileToDiskQueue_GotUserInputForSaveToDiskFreestyleOption;
		}

		#region Public Event Declarations

		public event EventHandler DefaultPrinterSettingMismatchFound;
		/// <summary>
		/// Raised once for each row that Handle_FileRepository_FileCopiedEvent inserts.
		/// </summary>
		public event EventHandler<DocumentEntryCreatedInDatabaseEventArgs> DocumentEntryCreatedInDatabase;
		public event EventHandler<FileCopiedEventArgs> DocumentEntryDeniedInDatabase;
		/// <summary>
		/// Raised after nearly every change to a row. It carries the model mapped from the row as
		/// read back from the repository, not the in-memory object that was edited.
		/// </summary>
		public event EventHandler<BaseFileEventArgs> DocumentEntryUpdatedInDatabase;
		public event EventHandler<FileSavedEventArgs> FileSavedSuccessfully;
		public event EventHandler<BaseFileEventArgs> FileUploadedSuccessfully;
		public event EventHandler UserSettingsUpdated;

		#endregion Public Event Declarations

		#region Handle from FileRepository

		/// <summary>
		/// async void because it is an event handler. The file repository gets control back at the
		/// first await, so it does not wait for the insert and cannot see a failure.
		/// </summary>
		private async void Handle_FileRepository_FileCopiedEvent(object sender, FileCopiedEventArgs e)
		{
			Logger.Trace("enter Handle_FileRepository_FileCopiedEvent");
			// The row is built from the incoming model plus the settings current at the time the
			// event arrives, so a later settings change does not alter rows already created.
			DiagnosisFile newFile = _fileRepositoryMapper.FromDomain(e.IncomingDocumentModel, _userSettingsSingleton.CurrentSettings);
			var newFileId = await _diagnosisFileRepository.AddNewFile(newFile);
			Logger.Trace($"...Database entry with id {newFileId} created");

			// Reads the new row back by the id returned from AddNewFile, so the raised model
			// reflects what was actually stored.
			var file = await _diagnosisFileRepository.GetFileById(newFileId);
			var baseFileModel = _fileRepositoryMapper.FromDto(file);
			// OverwritePrintSetting comes from the incoming model, not from the stored row, and is
			// passed alongside it.
			DocumentEntryCreatedInDatabase?.Invoke(this,
				new DocumentEntryCreatedInDatabaseEventArgs(baseFileModel, e.IncomingDocumentModel.OverwritePrintSetting));
		}

		private void Handle_FileRepository_FileSizeErrorEvent(object sender, FileCopiedEventArgs e)
		{
			Logger.Trace("enter Handle_FileRepository_FileSizeErrorEvent");
			// Nothing is written for a file rejected for its size; the original arguments are
			// forwarded unchanged to DocumentEntryDeniedInDatabase subscribers.
			DocumentEntryDeniedInDatabase?.Invoke(this, e);
		}

		#endregion Handle from FileRepository

		#region Handle from SaveFileToDiskQueue

		private async void Handle_SaveFileToDiskQueue_FileDequeuedForSavingToDiskEvent(object sender,
			DiagnosisFileUpdatedEventArgs e)
		{
			Logger.Trace("enter Handle_SaveFileToDiskQueue_FileDequeuedForSavingToDiskEvent");
			Logger.Trace($"...for id {e.Id}");
			// Dequeuing uses the same path as the public FileSaving method, which sets
			// SaveState.Saving and raises the update event.
			await FileSaving(e.Id);
		}

		private async void Handle_SaveFileToDiskQueue_FileQueuedEvent(object sender, DiagnosisFileUpdatedEventArgs e)
		{
			Logger.Trace("enter Handle_SaveFileToDiskQueue_FileQueuedEvent");
			Logger.Trace($"...for id {e.Id}");
			var file = await _diagnosisFileRepository.GetFileById(e.Id);
			file.SavedState = SaveState.Queued;
			await _diagnosisFileRepository.Update(file);

			file = await _diagnosisFileRepository.GetFileById(e.Id);
			BaseFileModel documentEntryFromDb = _fileRepositoryMapper.FromDto(file);
			DocumentEntryUpdatedInDatabase?.Invoke(this, new BaseFileEventArgs(documentEntryFromDb));
		}

		private async void Handle_SaveFileToDiskQueue_FileSavedToDiskEvent(object sender, FileSavedEventArgs e)
		{
			Logger.Trace("enter Handle_SaveFileToDiskQueue_FileSavedToDiskEvent");
			Logger.Trace($"...for id {e.Id}");
			// Delegates to the public FileSaved, so that method also raises FileSavedSuccessfully
			// for queue-driven saves.
			await FileSaved(e);
		}

		private async void Handle_SaveFileToDiskQueue_FileSaveToDiskFailureEvent(object sender,
			DequeueOperationFailedEventArgs e)
		{
			Logger.Trace("enter Handle_SaveFileToDiskQueue_FileSaveToDiskFailureEvent");
			Logger.Trace($"...for id {e.Id}");
			await FileSaveFailed(e.Id, e.Incidents);
		}

		private async void Handle_SaveFileToDiskQueue_GotUserInputForSaveToDiskFreestyleOption(
			object sender,
			BaseFileEventArgs e)
		{
			Logger.Trace("enter Handle_SaveFileToDiskQueue_GotUserInputForSaveToDiskFreestyleOption");
			Logger.Trace($"...for id {e.BaseFileModel.Id}");

			// The name the user entered and their note are stored together. FileSaved later clears
			// LastUsedFilename once a save succeeds without a notes exception.
			DiagnosisFile file = await _diagnosisFileRepository.GetFileById(e.BaseFileModel.Id);
			file.LastUsedFilename = e.BaseFileModel.LastUsedFilename;
			// Assigning Notes replaces whatever the row held before with the single mapped note.
			file.Notes = _fileRepositoryMapper.FromDomain(e.BaseFileModel.Note, e.BaseFileModel.Id);
			await _diagnosisFileRepository.Update(file);

			file = await _diagnosisFileRepository.GetFileById(e.BaseFileModel.Id);
			BaseFileModel updatedDocumentEntryModel = _fileRepositoryMapper.FromDto(file);
			DocumentEntryUpdatedInDatabase?.Invoke(this, new BaseFileEventArgs(updatedDocumentEntryModel));
		}

		private async void Handle_SaveFileToDiskQueue_UserInputNeededForSaveToDiskFreestyleOption(object sender,
			DiagnosisFileUpdatedEventArgs e)
		{
			Logger.Trace("enter Handle_SaveFileToDiskQueue_UserInputNeededForSaveToDiskFreestyleOption");
			Logger.Trace($"...for id {e.Id}");
			var file = await _diagnosisFileRepository.GetFileById(e.Id);
			// Marks the row as waiting for the user's freestyle input.
			// Handle_SaveFileToDiskQueue_GotUserInputForSaveToDiskFreestyleOption stores that
			// input when it arrives.
			file.SavedState = SaveState.UserActionRequired;
			await _diagnosisFileRepository.Update(file);

			file = await _diagnosisFileRepository.GetFileById(e.Id);
			BaseFileModel documentEntryFromDb = _fileRepositoryMapper.FromDto(file);
			DocumentEntryUpdatedInDatabase?.Invoke(this, new BaseFileEventArgs(documentEntryFromDb));
		}

		#endregion Handle from SaveFileToDiskQueue

		#region Handle from UploadQueue

		private async void Handle_UploadQueue_FileDequeuedForUploadingEvent(object sender,
			DiagnosisFileUpdatedEventArgs e)
		{
			Logger.Trace("enter Handle_UploadQueue_FileDequeuedForUploadingEvent");
			Logger.Trace($"...for id {e.Id}");
			var file = await _diagnosisFileRepository.GetFileById(e.Id);
			file.UploadState = UploadState.Uploading;
			await _diagnosisFileRepository.Update(file);

			file = await _diagnosisFileRepository.GetFileById(e.Id);
			BaseFileModel documentEntryFromDb = _fileRepositoryMapper.FromDto(file);
			DocumentEntryUpdatedInDatabase?.Invoke(this, new BaseFileEventArgs(documentEntryFromDb));
		}

		private async void Handle_UploadQueue_FileFallbackValuesSetEvent(object sender, BaseFileEventArgs e)
		{
			Logger.Trace("enter Handle_UploadQueue_FileFallbackValuesSetEvent");
			Logger.Trace($"...for id {e.BaseFileModel.Id}");
			var file = await _diagnosisFileRepository.GetFileById(e.BaseFileModel.Id);
			// The fallback values overwrite all three identification fields, whatever the row held
			// before.
			file.VehicleId = e.BaseFileModel.VehicleId;
			file.DealerCode = e.BaseFileModel.DealerCode;
			file.OrderNumber = e.BaseFileModel.OrderNumber;
			await _diagnosisFileRepository.Update(file);

			file = await _diagnosisFileRepository.GetFileById(e.BaseFileModel.Id);
			BaseFileModel updatedDocumentEntryModel = _fileRepositoryMapper.FromDto(file);
			DocumentEntryUpdatedInDatabase?.Invoke(this, new BaseFileEventArgs(updatedDocumentEntryModel));
		}

		private async void Handle_UploadQueue_FileQueuedEvent(object sender, DiagnosisFileUpdatedEventArgs e)
		{
			Logger.Trace("enter Handle_UploadQueue_FileQueuedEvent");
			Logger.Trace($"...for id {e.Id}");
			var file = await _diagnosisFileRepository.GetFileById(e.Id);
			file.UploadState = UploadState.Queued;
			await _diagnosisFileRepository.Update(file);

			file = await _diagnosisFileRepository.GetFileById(e.Id);
			BaseFileModel documentEntryFromDb = _fileRepositoryMapper.FromDto(file);
			DocumentEntryUpdatedInDatabase?.Invoke(this, new BaseFileEventArgs(documentEntryFromDb));
		}

		private async void Handle_UploadQueue_FileUploadedEvent(object sender, DiagnosisFileUpdatedEventArgs e)
		{
			Logger.Trace("enter Handle_UploadQueue_FileUploadedEvent");
			Logger.Trace($"...for id {e.Id}");
			var file = await _diagnosisFileRepository.GetFileById(e.Id);
			// UploadDate is stamped in both branches, so a row left at UserActionRequired still
			// records when the upload went through.
			file.UploadDate = DateTime.Now;
			// With WithNotesException the upload went through but still needs completing. The
			// state becomes UserActionRequired and its incidents are stored, yet
			// FileUploadedSuccessfully is still raised with the flag.
			if (e.WithNotesException)
			{
				file.UploadState = UploadState.UserActionRequired;
				file.Incidents = _fileRepositoryMapper.FromDomain(e.Incidents, e.Id);
			}
			else
			{
				file.UploadState = UploadState.Uploaded;
			}

			await _diagnosisFileRepository.Update(file);

			file = await _diagnosisFileRepository.GetFileById(e.Id);
			BaseFileModel documentEntryFromDb = _fileRepositoryMapper.FromDto(file);
			// Subscribers receive the row update first and then FileUploadedSuccessfully, both
			// carrying the same re-read model.
			DocumentEntryUpdatedInDatabase?.Invoke(this, new BaseFileEventArgs(documentEntryFromDb));
			FileUploadedSuccessfully?.Invoke(this, new BaseFileEventArgs(documentEntryFromDb, e.WithNotesException));
		}

		private async void Handle_UploadQueue_FileUploadFailureEvent(object sender, UploadFailedEventArgs e)
		{
			Logger.Trace("enter Handle_UploadQueue_FileUploadFailureEvent");
			Logger.Trace($"...for id {e.Id}");
			var file = await _diagnosisFileRepository.GetFileById(e.Id);
			// The incidents are mapped before the state is chosen and replace the row's existing
			// Incidents for every error type.
			var uploadEntityIncidents = _fileRepositoryMapper.FromDomain(e.Incidents, e.Id);
			// A timeout waits for a retry, authorization errors wait for a login, and a rejected
			// document counts as failed. Any other error type, including ones added later, falls
			// through to UserActionRequired.
			switch (e.UploadError)
			{
				case UploadErrorType.RequestTimeout:
					file.UploadState = UploadState.WaitForRetry;
					break;
				case UploadErrorType.AuthenticationMissing:
				case UploadErrorType.InsufficientAccessNeedLogout:
					file.UploadState = UploadState.Unauthorized;
					break;
				case UploadErrorType.ApiExceptionDocumentRejected:
					file.UploadState = UploadState.Failed;
					break;
				default:
					file.UploadState = UploadState.UserActionRequired;
					break;
			}

			file.Incidents = uploadEntityIncidents;

			await _diagnosisFileRepository.Update(file);

			file = await _diagnosisFileRepository.GetFileById(e.Id);
			BaseFileModel documentEntryFromDb = _fileRepositoryMapper.FromDto(file);
			DocumentEntryUpdatedInDatabase?.Invoke(this, new BaseFileEventArgs(documentEntryFromDb));
		}

		#endregion Handle from UploadQueue

		public async Task<List<BaseFileModel>> AllFiles()
		{
			Logger.Trace("enter AllFiles");

			// Maps every stored row, so the list grows with the database.
			// ScanAndSendNewFilesToIncomingQueue relies on it to know which files are already
			// stored.
			List<DiagnosisFile> diagnosisFiles = (await _diagnosisFileRepository.AllFiles()).ToList();
			return diagnosisFiles.Select(_fileRepositoryMapper.FromDto).ToList();
		}

		public async Task<bool> CheckServerReachability()
		{
			Logger.Trace("enter CheckServerReachability");
			return await _networkChecker.PerformServerReachabilityTest();
		}

		public async Task FileCollected(int id)
		{
			// Sets the collected state and date with no guard on the current state, so a repeated
			// call simply moves CollectedDate forward.
			var file = await _diagnosisFileRepository.GetFileById(id);
			file.CollectedState = CollectedState.Collected;
			file.CollectedDate = DateTime.Now;
			await _diagnosisFileRepository.Update(file);

			file = await _diagnosisFileRepository.GetFileById(id);
			BaseFileModel documentEntryModel = _fileRepositoryMapper.FromDto(file);
			DocumentEntryUpdatedInDatabase?.Invoke(this, new BaseFileEventArgs(documentEntryModel));
		}

		public async Task FilePrinted(int id)
		{
			var file = await _diagnosisFileRepository.GetFileById(id);
			file.PrintedState = PrintState.Printed;
			// PrintedDate is also set by FilePrinting. After success it holds the completion time;
			// after FilePrintFailed it keeps the time printing started.
			file.PrintedDate = DateTime.Now;
			await _diagnosisFileRepository.Update(file);

			file = await _diagnosisFileRepository.GetFileById(id);
			BaseFileModel documentEntryModel = _fileRepositoryMapper.FromDto(file);
			// The id is removed before the event is raised. Because the event runs synchronously,
			// a subscriber that calls SynchronizePrinterSettings already sees the shortened list.
			// List.Remove drops only the first matching entry: if FilePrinting ran twice for id 7,
			// one call here leaves one 7 behind.
			_documentsSentToPrinter.Remove(id);
			DocumentEntryUpdatedInDatabase?.Invoke(this, new BaseFileEventArgs(documentEntryModel));
		}

		public async Task FilePrintFailed(int id, List<IncidentModel> incidents)
		{
			var file = await _diagnosisFileRepository.GetFileById(id);

			var incidentsToSave = _fileRepositoryMapper.FromDomain(incidents, id);

			// PrintedDate is left unchanged on failure, and the incidents replace those already on
			// the row.
			file.PrintedState = PrintState.Failed;
			file.Incidents = incidentsToSave;
			await _diagnosisFileRepository.Update(file);

			file = await _diagnosisFileRepository.GetFileById(id);
			BaseFileModel documentEntryModel = _fileRepositoryMapper.FromDto(file);
			_documentsSentToPrinter.Remove(id);
			DocumentEntryUpdatedInDatabase?.Invoke(this, new BaseFileEventArgs(documentEntryModel));
		}

		public async Task FilePrinting(int id)
		{
			var file = await _diagnosisFileRepository.GetFileById(id);
			file.PrintedState = PrintState.Printing;
			file.PrintedDate = DateTime.Now;
			await _diagnosisFileRepository.Update(file);

			file = await _diagnosisFileRepository.GetFileById(id);
			BaseFileModel documentEntryModel = _fileRepositoryMapper.FromDto(file);
			// Added before the event, so SynchronizePrinterSettings is skipped from this point
			// until FilePrinted or FilePrintFailed removes the id.
			_documentsSentToPrinter.Add(id);
			DocumentEntryUpdatedInDatabase?.Invoke(this, new BaseFileEventArgs(documentEntryModel));
		}

		public async Task FileSaved(FileSavedEventArgs e)
		{
			var file = await _diagnosisFileRepository.GetFileById(e.Id);
			file.SavedDate = DateTime.Now;
			// With a notes exception the row waits for the user and keeps LastUsedFilename.
			// Otherwise it is Saved and the name is cleared, so the next freestyle prompt starts
			// empty.
			if (e.WithNotesException)
			{
				file.SavedState = SaveState.UserActionRequired;
			}
			else
			{
				file.SavedState = SaveState.Saved;
				file.LastUsedFilename = null;
			}

			await _diagnosisFileRepository.Update(file);

			file = await _diagnosisFileRepository.GetFileById(e.Id);
			BaseFileModel documentEntryFromDb = _fileRepositoryMapper.FromDto(file);
			DocumentEntryUpdatedInDatabase?.Invoke(this, new BaseFileEventArgs(documentEntryFromDb));
			// Raised in both branches with the caller's original arguments, after the row update
			// event.
			FileSavedSuccessfully?.Invoke(this, e);
		}

		public async Task FileSaveFailed(int id, List<IncidentModel> incidents)
		{
			var file = await _diagnosisFileRepository.GetFileById(id);

			var incidentsToSave = _fileRepositoryMapper.FromDomain(incidents, id);

			// SavedDate is left unchanged on failure, and the new incidents replace the stored
			// ones.
			file.SavedState = SaveState.Failed;
			file.Incidents = incidentsToSave;
			await _diagnosisFileRepository.Update(file);

			file = await _diagnosisFileRepository.GetFileById(id);
			BaseFileModel documentEntryFromDb = _fileRepositoryMapper.FromDto(file);
			DocumentEntryUpdatedInDatabase?.Invoke(this, new BaseFileEventArgs(documentEntryFromDb));
		}

		public async Task FileSaving(int id)
		{
			var file = await _diagnosisFileRepository.GetFileById(id);
			file.SavedState = SaveState.Saving;
			await _diagnosisFileRepository.Update(file);

			file = await _diagnosisFileRepository.GetFileById(id);
			BaseFileModel documentEntryModel = _fileRepositoryMapper.FromDto(file);
			DocumentEntryUpdatedInDatabase?.Invoke(this, new BaseFileEventArgs(documentEntryModel));
		}

		public async Task<BaseFileModel> InsertOrUpdateNote(int baseFileModelId, NoteModel note)
		{
			Logger.Trace("enter InsertOrUpdateNote");
			Logger.Trace($"...for id {baseFileModelId} and Note id {note.Id}");
			var file = await _diagnosisFileRepository.GetFileById(baseFileModelId);

			// The mapped note replaces all of the row's Notes. The re-read model is returned and
			// also raised through the event.
			file.Notes = _fileRepositoryMapper.FromDomain(note, baseFileModelId);

			await _diagnosisFileRepository.Update(file);

			file = await _diagnosisFileRepository.GetFileById(baseFileModelId);
			BaseFileModel updatedDocumentEntryModel = _fileRepositoryMapper.FromDto(file);
			DocumentEntryUpdatedInDatabase?.Invoke(this, new BaseFileEventArgs(updatedDocumentEntryModel));
			return updatedDocumentEntryModel;
		}

		public void LogPrinterSettings()
		{
			// Reads SystemWide and discards the value; any effect comes from the property getter
			// alone.
			_ = _defaultPrinter.SystemWide;
		}

		/// <summary>
		/// async void, so callers cannot await it or observe failures. The rows are updated one at
		/// a time, and an exception partway leaves the earlier ones already set to WaitForRetry.
		/// </summary>
		public async void MissingAuthenticationSolved()
		{
			Logger.Trace("enter MissingAuthenticationSolved");
			// Each row is mapped from the object just updated, not read back, so the raised model
			// is the in-memory copy.
			List<DiagnosisFile> diagnosisFiles = await _diagnosisFileRepository.UnauthorizedUploads();
			foreach (var diagnosisFile in diagnosisFiles)
			{
				diagnosisFile.UploadState = UploadState.WaitForRetry;
				await _diagnosisFileRepository.Update(diagnosisFile);

				BaseFileModel baseFile = _fileRepositoryMapper.FromDto(diagnosisFile);
				DocumentEntryUpdatedInDatabase?.Invoke(this, new BaseFileEventArgs(baseFile));
			}
		}

		public void PublishCurrentSettings()
		{
			// Publishes the same two configurations that every settings update publishes.
			_configurationPublisher.PublishSettingsForGarritec();
			_configurationPublisher.PublishSettingsForSupportCases();
		}

		public async Task ScanAndSendNewFilesToIncomingQueue()
		{
			Logger.Trace("enter ScanAndSendNewFilesToIncomingQueue");
			// Gets the paths on disk and the rows already stored, then passes both lists to
			// EnqueueNewFiles together.
			List<string> allFilesList = await _fileRepository.GetAllFilesFromWatchingFolders();
			List<BaseFileModel> alreadyStoredFiles = await AllFiles();
			Logger.Info($"Number of files in database: {alreadyStoredFiles.Count}");
			await _fileRepository.EnqueueNewFiles(allFilesList, alreadyStoredFiles);
		}

		public void StartIncomingDequeue()
		{
			// The task is neither returned nor awaited, so the method returns at once and the
			// caller never sees a failure inside RunFileWatcherDequeueOperation.
			Task.Run(
				() =>
				{
					Logger.Trace("call RunFileWatcherDequeueOperation");
					_fileRepository.RunFileWatcherDequeueOperation();
				}
			);
		}

		public async Task SynchronizePrinterSettings()
		{
			Logger.Trace("enter SynchronizePrinterSettings");
			// A document printing through the paper printer blocks synchronization. Example: after
			// FilePrinting(5) and before FilePrinted(5), this returns without checking anything.
			if (_documentsSentToPrinter.Any())
			{
				Logger.Trace("Documents have been sent to the paper printer: SynchronizePrinterSettings therefore skipped.");
				return;
			}

			// The printer checks run on a thread-pool thread, so
			// DefaultPrinterSettingMismatchFound is raised from that thread, not from the
			// caller's.
			await Task.Run(
				() =>
				{
					// Compares the system-wide default printer, the application's own printer and
					// the user's setting. When a mismatch is found it raises the event first and
					// then republishes only the support-case settings.
					if (PaperPrinterHelper.CheckIfPrinterSituationNeedsHandling(_defaultPrinter.SystemWide, _defaultPrinter.OwnPrinter,
															_userSettingsSingleton.CurrentSettings.SetDiagnosisPdfPrinterAsDefaultPrinter))
					{
						DefaultPrinterSettingMismatchFound?.Invoke(this, EventArgs.Empty);
						_configurationPublisher.PublishSettingsForSupportCases();
					}
				}
			);
		}

		public async Task UpdateUserCorrectedData(int baseFileModelId, string orderNumber, string dealerCode, string vehicleId,
			string userInput)
		{
			Logger.Trace("enter UpdateUserCorrectedData");
			Logger.Trace(
				$"...for id {baseFileModelId} and orderNumber {orderNumber}, and dealerCode {dealerCode}, and vehicleId {vehicleId}, and userInput {userInput}.");
			var file = await _diagnosisFileRepository.GetFileById(baseFileModelId);
			// All four values are stored exactly as given, so a null argument overwrites the
			// stored value.
			file.OrderNumber = orderNumber;
			file.DealerCode = dealerCode;
			file.VehicleId = vehicleId;
			file.UserInput = userInput;

			await _diagnosisFileRepository.Update(file);

			file = await _diagnosisFileRepository.GetFileById(baseFileModelId);
			BaseFileModel updatedDocumentEntryModel = _fileRepositoryMapper.FromDto(file);
			DocumentEntryUpdatedInDatabase?.Invoke(this, new BaseFileEventArgs(updatedDocumentEntryModel));
		}

		public async Task UpdateUserSettings(UserSettingsModel userSettingsModel)
		{
			Logger.Trace("enter UpdateUserSettings");
			UserSettings userSettingsDto = _userSettingsRepositoryMapper.FromDomain(userSettingsModel);
			// The timestamp is set here, before the shared overload runs;
			// UpdateUserSettingSetDiagnosisPdfPrinterAsDefaultPrinter sets its own.
			userSettingsDto.LastModified = DateTime.Now;
			await UpdateUserSettings(userSettingsDto);
		}

		public async Task UpdateUserSettings(UserSettings userSettingsDto)
		{
			// The steps run in order: persist, map back, update the singleton, raise
			// UserSettingsUpdated, apply the printer default, then publish. Subscribers to
			// UserSettingsUpdated therefore run before the system default printer changes.
			await _userSettingsRepository.Update(userSettingsDto);
			UserSettingsModel updatedUserSettingsModel = _userSettingsRepositoryMapper.FromDto(userSettingsDto);
			_userSettingsSingleton.UserSettingsUpdatedInPersistenceLayer(updatedUserSettingsModel);
			UserSettingsUpdated?.Invoke(this, EventArgs.Empty);
			// Every save applies the flag to the system default printer again, even when it did
			// not change.
			if (updatedUserSettingsModel.SetDiagnosisPdfPrinterAsDefaultPrinter)
			{
				await _defaultPrinter.SetOwnPrinterAsSystemDefault();
			}
			else
			{
				await _defaultPrinter.RevokeOwnPrinterAsSystemDefault();
			}

			_configurationPublisher.PublishSettingsForGarritec();
			_configurationPublisher.PublishSettingsForSupportCases();
		}

		public async Task UpdateUserSettingSetDiagnosisPdfPrinterAsDefaultPrinter(bool newValue)
		{
			Logger.Trace("enter UpdateUserSettingSetDiagnosisPdfPrinterAsDefaultPrinter");
			// Starts from the settings stored in the repository, not the singleton's copy, changes
			// one flag, and then goes through the shared overload so the printer default and
			// publishing follow.
			UserSettings currentUserSettings = await _userSettingsRepository.CurrentSettings();
			currentUserSettings.SetDiagnosisPdfPrinterAsDefaultPrinter = newValue;
			currentUserSettings.LastModified = DateTime.Now;
			await UpdateUserSettings(currentUserSettings);
		}
	}
}
