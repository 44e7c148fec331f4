/*
 * Presents one stored document (a BaseFileModel) to the UI and runs its print, collect, save and
 * upload actions. Most properties read straight from the model. Every state change is written to
 * the model first and then persisted by id through the application service; the UI learns of it
 * through property-change notifications. The view model also listens for database updates from the
 * application service and swaps in the fresh model on the WPF dispatcher when the ids match. It
 * also listens to the shared central timer, which re-announces ReceivedDate on each tick.
 */
using PdfCenter.ApplicationServices;
using PdfCenter.Domain;
using PdfCenter.Domain.Model;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.Domain.Queue;
using PdfCenter.Infrastructure.Cloud.UploadQueueServices;
using PdfCenter.Infrastructure.FS.SaveToDiskQueueServices;
using PdfCenter.UI.Base;
using PdfCenter.UI.Helper.Services;
using System.Globalization;
using System.IO;

namespace PdfCenter.UI.ViewModel;

public class BaseFileViewModel : Notifier
{
    #region explicit constructors

    public BaseFileViewModel(BaseFileModel baseFileModel, DocumentService documentService,
        UserSettingsSingleton userSettingsSingleton, IApplicationService applicationService,
        IUploadEnqueueService uploadEnqueueService,
        ISaveToDiskEnqueueService saveToDiskEnqueueService)
    {
        _baseFileModel = baseFileModel;
        _documentService = documentService;
        _userSettings = userSettingsSingleton;
        _applicationService = applicationService;
        _uploadEnqueueService = uploadEnqueueService;
        _saveToDiskEnqueueService = saveToDiskEnqueueService;

        // The event is service-wide; the handler filters by model id, so each instance reacts only
        // to its own document.
        _applicationService.DocumentEntryUpdatedInDatabase += HandleApplicationServiceDocumentEntryUpdatedInDatabaseEvent;
        // On each tick, bound views re-read ReceivedDate even though the value itself is
        // unchanged.
        ApplicationSingletons.CentralTimer.Tick += CentralTimer_Tick!;
    }

    #endregion

    #region properties

    public string DisplayName
    {
        get
        {
            // If parsing the path throws, the raw file name is shown instead of breaking the
            // binding.
            try
            {
                return Path.GetFileNameWithoutExtension(Filename);
            }
            catch (Exception)
            {
                return Filename;
            }
        }
    }

    public string FileExtension => _baseFileModel.FileExtension;
    public string Filename => _baseFileModel.Filename;
    public DateTime ReceivedDate => _baseFileModel.ReceivedDate;
    public string SourcePath => _baseFileModel.SourcePath;
    public string WorkingPath => _baseFileModel.WorkingPath;
    public string Brand => _baseFileModel.Brand;
    public string DealerCode => _baseFileModel.DealerCode;
    public DiagnosisFileType DiagnosisFileType => _baseFileModel.DiagnosisFileType;
    public List<IncidentModel>? Incidents => _baseFileModel.Incidents;

    /// <summary>
    /// After an upload this shows the upload date. Otherwise it shows the display text of the
    /// newest incident, or null when the list is empty or null.
    /// </summary>
    public string LastIncident
    {
        get
        {
            if (UploadState == UploadState.Uploaded)
            {
                return UploadDate.ToString(CultureInfo.CurrentCulture);
            }
            return _baseFileModel.Incidents?.LastOrDefault()?.DisplayIncident;
        }
    }

    public string ModelList => _baseFileModel.ModelList;
    public string ModelRangeName => _baseFileModel.ModelRangeName;
    public NoteModel? Note => _baseFileModel.Note;
    public string OrderNumber => _baseFileModel.OrderNumber;
    public DiagnosisFileSourceApplication SourceApplication => _baseFileModel.SourceApplication;
    public string UserInput => _baseFileModel.UserInput;
    public string VehicleId => _baseFileModel.VehicleId;

    // save state
    public DateTime CollectedDate => _baseFileModel.CollectedDate;
    public CollectedState CollectedState => _baseFileModel.CollectedState;
    public DateTime PrintedDate => _baseFileModel.PrintedDate;
    public PrintState PrintedState => _baseFileModel.PrintedState;
    public DateTime SavedDate => _baseFileModel.SavedDate;
    public SaveState SavedState => _baseFileModel.SavedState;
    public SaveTrigger SaveTrigger => _baseFileModel.SaveTrigger;
    public DateTime UploadDate => _baseFileModel.UploadDate;
    public UploadState UploadState => _baseFileModel.UploadState;
    public UploadTrigger UploadTrigger => _baseFileModel.UploadTrigger;

    #endregion

    #region methods

    /// <summary>
    /// The date and state are stamped on the in-memory model before the collection is persisted by
    /// id. No property change is raised here.
    /// </summary>
    public void Collected()
    {
        _baseFileModel.UpdateCollectedDate(DateTime.Now);
        _baseFileModel.UpdateCollectedState(CollectedState.Collected);
        _applicationService.FileCollected(_baseFileModel.Id);
    }

    public void EnqueueToSave()
    {
        _saveToDiskEnqueueService.ForceEnqueue(_baseFileModel);
    }

    public void EnqueueToUpload()
    {
        _uploadEnqueueService.ForceEnqueue(_baseFileModel);
    }

    /// <summary>
    /// Printing is persisted and shown before the slow print call, so the user sees progress. On
    /// success, the printed date and state are stored. On failure, the state becomes Failed and an
    /// incident holding the error message is appended. The document service's result is returned to
    /// the caller either way.
    /// </summary>
    public async Task<OperationResultProxy<bool>> Print()
    {
        _baseFileModel.UpdatePrintedState(PrintState.Printing);
        await _applicationService.FilePrinting(_baseFileModel.Id);
        UpdateView();

        var operationResult = await _documentService.PrintDocument(_baseFileModel);
        if (operationResult.Success)
        {
            _baseFileModel.UpdatePrintedDate(DateTime.Now);
            _baseFileModel.UpdatePrintedState(PrintState.Printed);
            await _applicationService.FilePrinted(_baseFileModel.Id);
        }
        else
        {
            _baseFileModel.UpdatePrintedState(PrintState.Failed);
            var newIncident = new IncidentModel(DateTime.Now, "Message: " + operationResult.ErrorMessage, FailedOperationType.Printing, 0);
            // The list is extended and then passed along, so the service persists the whole
            // incident list together with the failure.
            var incidents = _baseFileModel.Incidents;
            incidents.Add(newIncident);
            await _applicationService.FilePrintFailed(_baseFileModel.Id, incidents);
        }
        return operationResult;
    }

    /// <summary>
    /// Records the document as printed without sending it to a printer. The updates and persistence
    /// match the success path of Print, but there is no Printing phase and no view refresh.
    /// </summary>
    public async Task PrintWithoutPrinting()
    {
        _baseFileModel.UpdatePrintedDate(DateTime.Now);
        _baseFileModel.UpdatePrintedState(PrintState.Printed);
        await _applicationService.FilePrinted(_baseFileModel.Id);
    }

    /// <summary>
    /// The four corrected values go to the model first. The model's values, read back after the
    /// updates, are then persisted in one call. No property change is raised here.
    /// </summary>
    public async Task UpdateDocumentAttributes(string userInputOrderNumber, string userInputVehicleId, string userInputDealerWorkshopId, string userInputFileNameInput)
    {
        _baseFileModel.UpdateOrderNumber(userInputOrderNumber);
        _baseFileModel.UpdateDealerCode(userInputDealerWorkshopId);
        _baseFileModel.UpdateVehicleId(userInputVehicleId);
        _baseFileModel.UpdateUserInput(userInputFileNameInput);
        await _applicationService.UpdateUserCorrectedData(_baseFileModel.Id, _baseFileModel.OrderNumber, _baseFileModel.DealerCode, _baseFileModel.VehicleId, _baseFileModel.UserInput);
    }

    /// <summary>
    /// Persists only when the model holds a note after the update. The note id returned by the
    /// service is copied back so the model carries the stored id.
    /// </summary>
    public async Task UpdateDocumentNotes(string note)
    {
        _baseFileModel.UpdateNote(note);
        if (_baseFileModel.Note != null)
        {
            var pdfDocumentModel = await _applicationService.InsertOrUpdateNote(_baseFileModel.Id, _baseFileModel.Note);
            if (pdfDocumentModel.Note != null)
            { 
                _baseFileModel.UpdateNoteId(pdfDocumentModel.Note.Id);
            }
            RaisePropertyChanged(() => Note);
        }
    }

    private void CentralTimer_Tick(object _, EventArgs e)
    {
        RaisePropertyChanged(() => ReceivedDate);
    }

    /// <summary>
    /// Reads the source file's time from disk on every call. For a missing file, FileInfo reports a
    /// placeholder time instead of throwing.
    /// </summary>
    public DateTime GetSourceFileLastWriteTime()
    {
        return new FileInfo(_baseFileModel.SourcePath).LastWriteTime;
    }

    private void HandleApplicationServiceDocumentEntryUpdatedInDatabaseEvent(object? sender, BaseFileEventArgs e)
    {
        if (IsEqual(e.BaseFileModel))
        {
            // The event may arrive on any thread, so the model swap and the notifications are
            // marshalled to the UI dispatcher.
            System.Windows.Application.Current.Dispatcher?.BeginInvoke(() =>
            {
                _baseFileModel = e.BaseFileModel;
                UpdateView();
            }, Array.Empty<object>());
        }
    }

    /// <summary>
    /// Identity is by model id only; all other fields may differ.
    /// </summary>
    public bool IsEqual(BaseFileModel anotherBaseFileModel)
    {
        return _baseFileModel.Id == anotherBaseFileModel.Id;
    }

    /// <summary>
    /// Notifies the state, identity and annotation properties. Properties not listed here, such as
    /// Filename, are not refreshed when the model is swapped.
    /// </summary>
    private void UpdateView()
    {
        RaisePropertyChanged(() => SavedState);
        RaisePropertyChanged(() => SavedDate);

        RaisePropertyChanged(() => PrintedDate);
        RaisePropertyChanged(() => PrintedState);

        RaisePropertyChanged(() => CollectedDate);
        RaisePropertyChanged(() => CollectedState);

        RaisePropertyChanged(() => UploadDate);
        RaisePropertyChanged(() => UploadState);

        RaisePropertyChanged(() => DisplayName);
        RaisePropertyChanged(() => VehicleId);
        RaisePropertyChanged(() => DealerCode);
        RaisePropertyChanged(() => OrderNumber);
        RaisePropertyChanged(() => UserInput);

        RaisePropertyChanged(() => Incidents);
        RaisePropertyChanged(() => Note);
        RaisePropertyChanged(() => LastIncident);
    }

    #endregion

    #region fields

    private readonly IApplicationService _applicationService;
    private readonly DocumentService _documentService;
    private readonly ISaveToDiskEnqueueService _saveToDiskEnqueueService;
    private readonly IUploadEnqueueService _uploadEnqueueService;
    private readonly UserSettingsSingleton _userSettings;
    /// <summary>
    /// Not readonly: it is replaced wholesale when a matching database update arrives.
    /// </summary>
    private BaseFileModel _baseFileModel;

    #endregion
}
