namespace PdfCenter.Domain.Model;

using System;
using System.Collections.Generic;
using System.Linq;

using PdfCenter.Domain.Model.Enum;

public class BaseFileModel : ITransferableFile
{
    public BaseFileModel(
        int id,
        string filename,
        string lastUsedFilename,
        string fileExtension,
        string sourcePath,
        string workingPath,
        DateTime receivedDate,
        DiagnosisFileSourceApplication sourceApplication,
        string vehicleId,
        string orderNumber,
        string modelRangeName,
        string brand,
        string modelList,
        string dealerCode,
        DiagnosisFileType diagnosisFileType,
        string ecuDiogenesName,
        string odometer,
        DateTime uploadDate,
        UploadState uploadState,
        UploadTrigger uploadTrigger,
        DateTime savedDate,
        SaveState savedState,
        SaveTrigger saveTrigger,
        DateTime printedDate,
        PrintState printedState,
        DateTime collectedDate,
        CollectedState collectedState,
        bool deletedState,
        DateTime deletedDate,
        string userInput,
        List<IncidentModel> incidents,
        NoteModel note)
    {
        this.Id = id;
        this.Filename = filename;
        this.LastUsedFilename = lastUsedFilename;
        this.FileExtension = fileExtension;
        this.SourcePath = sourcePath;
        this.WorkingPath = workingPath;
        this.ReceivedDate = receivedDate;
        this.SourceApplication = sourceApplication;
        this.VehicleId = vehicleId;
        this.OrderNumber = orderNumber;
        this.ModelRangeName = modelRangeName;
        this.Brand = brand;
        this.ModelList = modelList;
        this.DealerCode = dealerCode;
        this.DiagnosisFileType = diagnosisFileType;
        this.UserInput = userInput;
        this.EcuDiogenesName = ecuDiogenesName;
        this.Odometer = odometer;
        this.Incidents = incidents ?? new List<IncidentModel>();
        this.UploadDate = uploadDate;
        this.UploadState = uploadState;
        this.UploadTrigger = uploadTrigger;
        this.SavedDate = savedDate;
        this.SavedState = savedState;
        this.SaveTrigger = saveTrigger;
        this.PrintedDate = printedDate;
        this.PrintedState = printedState;
        this.CollectedDate = collectedDate;
        this.CollectedState = collectedState;
        this.DeletedState = deletedState;
        this.DeletedDate = deletedDate;
        this.Note = note;
    }

    public int Id { get; }

    /// <summary>
    ///     Gets FileExtension.
    /// </summary>
    public string FileExtension { get; }

    /// <summary>
    ///     Gets Filename.
    /// </summary>
    public string Filename { get; }

    /// <summary>
    ///     Gets ReceivedDate.
    /// </summary>
    public DateTime ReceivedDate { get; }

    /// <summary>
    ///     Gets SourcePath.
    /// </summary>
    public string SourcePath { get; }

    /// <summary>
    ///     Gets WorkingPath.
    /// </summary>
    public string WorkingPath { get; }

    public bool CheckDocumentOnRequiredFields(out List<string> result)
    {
        result = new List<string>();

        if (string.IsNullOrEmpty(this.DealerCode))
        {
            result.Add(nameof(this.DealerCode));
        }

        return !result.Any();
    }

    /// <summary>
    ///     Updates the already existing CollectedDate with the provided date.
    /// </summary>
    /// <param name="newCollectedDate">The collectedDate to assign.</param>
    public void UpdateCollectedDate(DateTime newCollectedDate)
    {
        this.CollectedDate = newCollectedDate;
    }

    /// <summary>
    ///     Updates the already existing CollectedState with the provided state.
    /// </summary>
    /// <param name="newCollectedState">The state to assign.</param>
    public void UpdateCollectedState(CollectedState newCollectedState)
    {
        this.CollectedState = newCollectedState;
    }

    /// <summary>
    ///     Updates the already existing dealerCode with the provided string.
    /// </summary>
    /// <param name="newDealerCode">String to update this object with.</param>
    public void UpdateDealerCode(string newDealerCode)
    {
        if (this.DealerCode == null || !this.DealerCode.Equals(newDealerCode))
        {
            this.DealerCode = newDealerCode;
        }
    }

    public bool UpdateLastUsedFilename(string newFilename)
    {
        if (string.IsNullOrWhiteSpace(newFilename))
        {
            return false;
        }

        this.LastUsedFilename = newFilename;
        return true;
    }

    public void UpdateNote(string newContent)
    {
        string noteToUse = string.Empty;

        if (!string.IsNullOrWhiteSpace(newContent))
        {
            noteToUse = newContent;
        }

        if (this.Note == null)
        {
            if (string.IsNullOrWhiteSpace(noteToUse))
            {
                return;
            }

            this.Note = new NoteModel(noteToUse, DateTime.Now, 0);
            return;
        }

        this.Note.Update(noteToUse);
    }

    public void UpdateNoteId(int noteId)
    {
        this.Note?.UpdateId(noteId);
    }

    /// <summary>
    ///     Updates the already existing OrderNumber with the provided String.
    /// </summary>
    /// <param name="newOrderNumber">String containing the OrderNumber to assign.</param>
    public void UpdateOrderNumber(string newOrderNumber)
    {
        if (this.OrderNumber == null || !this.OrderNumber.Equals(newOrderNumber))
        {
            this.OrderNumber = newOrderNumber;
        }
    }

    /// <summary>
    ///     Updates the already existing PrintedDate with the provided Timestamp.
    /// </summary>
    /// <param name="newPrintedDate">The printedDate to assign.</param>
    public void UpdatePrintedDate(DateTime newPrintedDate)
    {
        this.PrintedDate = newPrintedDate;
    }

    /// <summary>
    ///     Updates the already existing printed state with the provided state.
    /// </summary>
    /// <param name="newPrintedState">The state to assign.</param>
    public void UpdatePrintedState(PrintState newPrintedState)
    {
        this.PrintedState = newPrintedState;
    }

    /// <summary>
    ///     Updates the already existing userInput with the provided string.
    /// </summary>
    /// <param name="newUserInput">String to update this object with.</param>
    public void UpdateUserInput(string newUserInput)
    {
        if (this.UserInput == null || !this.UserInput.Equals(newUserInput))
        {
            this.UserInput = newUserInput;
        }
    }

    /// <summary>
    ///     Updates the already existing vehicle ID with the provided string.
    /// </summary>
    /// <param name="newVehicleId">String to update this object with.</param>
    public void UpdateVehicleId(string newVehicleId)
    {
        if (this.VehicleId == null || !this.VehicleId.Equals(newVehicleId))
        {
            this.VehicleId = newVehicleId;
        }
    }

    /// <summary>
    ///     Gets Brand.
    /// </summary>
    public string Brand { get; }

    /// <summary>
    ///     Gets DealerCode, communicated with the client.
    /// </summary>
    public string DealerCode { get; private set; }

    /// <summary>
    ///     Gets DiagnosisFileType.
    /// </summary>
    public DiagnosisFileType DiagnosisFileType { get; }

    /// <summary>
    ///     Gets EcuDiogenesName.
    /// </summary>
    public string EcuDiogenesName { get; }

    /// <summary>
    ///     Gets Incidents.
    /// </summary>
    public List<IncidentModel> Incidents { get; }

    /// <summary>
    ///     Gets LastUsedFilename.
    /// </summary>
    public string LastUsedFilename { get; private set; }

    /// <summary>
    ///     Gets ModelList.
    /// </summary>
    public string ModelList { get; }

    /// <summary>
    ///     Gets ModelRangeName.
    /// </summary>
    public string ModelRangeName { get; }

    /// <summary>
    ///     Gets Note.
    /// </summary>
    public NoteModel Note { get; private set; }

    /// <summary>
    ///     Gets Odometer.
    /// </summary>
    public string Odometer { get; }

    /// <summary>
    ///     Gets OrderNumber.
    /// </summary>
    public string OrderNumber { get; private set; }

    /// <summary>
    ///     Gets SourceApplication.
    /// </summary>
    public DiagnosisFileSourceApplication SourceApplication { get; }

    /// <summary>
    ///     Gets UserInput.
    /// </summary>
    public string UserInput { get; private set; }

    /// <summary>
    ///     Gets VehicleId.
    /// </summary>
    public string VehicleId { get; private set; }

    /// <summary>
    ///     Gets timestamp to mark when the document has been collected.
    /// </summary>
    public DateTime CollectedDate { get; private set; }

    /// <summary>
    ///     Gets state that displays whether a document has been collect or not yet.
    /// </summary>
    public CollectedState CollectedState { get; private set; }

    /// <summary>
    ///     Gets timestamp to mark when the document has been deleted.
    /// </summary>
    public DateTime DeletedDate { get; private set; }

    /// <summary>
    ///     Gets whether a document is marked as deleted or not.
    /// </summary>
    public bool DeletedState { get; private set; }

    /// <summary>
    ///     Gets timestamp to mark when the document has been printed.
    /// </summary>
    public DateTime PrintedDate { get; private set; }

    /// <summary>
    ///     Gets printed state according to the completed print handling states.
    /// </summary>
    public PrintState PrintedState { get; private set; }

    /// <summary>
    ///     Gets timestamp to mark when the document has been saved.
    /// </summary>
    public DateTime SavedDate { get; private set; }

    /// <summary>
    ///     Gets saved state according to the completed save handling states.
    /// </summary>
    public SaveState SavedState { get; private set; }

    /// <summary>
    ///     Gets save trigger according to the completed save handling states.
    /// </summary>
    public SaveTrigger SaveTrigger { get; }

    /// <summary>
    ///     Gets timestamp to mark when the document has been uploaded.
    /// </summary>
    public DateTime UploadDate { get; private set; }

    /// <summary>
    ///     Gets upload state according to the completed upload handling states.
    /// </summary>
    public UploadState UploadState { get; private set; }

    /// <summary>
    ///     Gets upload trigger according to the completed upload handling states.
    /// </summary>
    public UploadTrigger UploadTrigger { get; }
}
