/*
 * Converts diagnosis file records between domain models and database DTOs in both directions.
 * FromDomain(BaseFileModel) copies an existing file field by field, including its incidents and
 * its single note. FromDomain(IncomingDocumentModel, UserSettingsModel) builds a fresh record for
 * a received document, resets every status, and chooses the upload and save triggers from the user
 * settings. FromDto converts back the other way. Note records are shaped differently on each side:
 * the domain holds at most one note, while the DTO holds a list.
 */
using PdfCenter.Domain.Model;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.Infrastructure.Database.DTO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PdfCenter.ApplicationServices
{
    public class FileRepositoryMapper : IFileRepositoryMapper
    {
        public DiagnosisFile FromDomain(BaseFileModel baseFileModel)
        {
            // Copies an existing domain file into a DTO. A null FileExtension becomes .pdf, which
            // is the only default applied here, and each child incident and note is given this
            // file's Id.
            return new DiagnosisFile
            {
                Brand = baseFileModel.Brand,
                CollectedDate = baseFileModel.CollectedDate,
                CollectedState = baseFileModel.CollectedState,
                DealerCode = baseFileModel.DealerCode,
                DiagnosisFileType = baseFileModel.DiagnosisFileType,
                EcuDiogenesName = baseFileModel.EcuDiogenesName,
                FileExtension = baseFileModel.FileExtension ?? ".pdf",
                Filename = baseFileModel.Filename,
                LastUsedFilename = baseFileModel.LastUsedFilename,
                Id = baseFileModel.Id,
                Incidents = FromDomain(baseFileModel.Incidents, baseFileModel.Id),
                ModelList = baseFileModel.ModelList,
                ModelRangeName = baseFileModel.ModelRangeName,
                Notes = FromDomain(baseFileModel.Note, baseFileModel.Id),
                Odometer = baseFileModel.Odometer,
                OrderNumber = baseFileModel.OrderNumber,
                PrintedDate = baseFileModel.PrintedDate,
                PrintedState = baseFileModel.PrintedState,
                ReceivedDate = baseFileModel.ReceivedDate,
                SourcePath = baseFileModel.SourcePath,
                WorkingPath = baseFileModel.WorkingPath,
                SourceApplication = baseFileModel.SourceApplication,
                VehicleId = baseFileModel.VehicleId,
                UserInput = baseFileModel.UserInput,

                UploadDate = baseFileModel.UploadDate,
                UploadState = baseFileModel.UploadState,
                UploadTrigger = baseFileModel.UploadTrigger,
                SavedDate = baseFileModel.SavedDate,
                SavedState = baseFileModel.SavedState,
                SaveTrigger = baseFileModel.SaveTrigger,
                DeletedDate = baseFileModel.DeletedDate,
                DeletedState = baseFileModel.DeletedState
            };
        }

        /// <summary>
        /// Each incident gets the file's id as DiagnosisFileId. A null or empty list gives an empty
        /// list, never null.
        /// </summary>
        public List<Incident> FromDomain(List<IncidentModel> incidentModels, int diagnosisFileId)
        {
            List<Incident> incidents = new List<Incident>();

            if (incidentModels != null && incidentModels.Any())
            {
                foreach (var incidentModel in incidentModels)
                {
                    incidents.Add(new Incident
                    {
                        Id = incidentModel.Id,
                        FailureMessage = incidentModel.FailureMessage,
                        FailedOperationType = incidentModel.FailedOperationType,
                        OccurredAt = incidentModel.OccurredAt,
                        DiagnosisFileId = diagnosisFileId
                    });
                }
            }

            return incidents;
        }

        /// <summary>
        /// Wraps the single domain note in a list of zero or one element, tagged with the file id.
        /// </summary>
        public List<Note> FromDomain(NoteModel noteModel, int diagnosisFileId)
        {
            List<Note> notes = new List<Note>();

            if (noteModel != null)
            {
                notes.Add(new Note
                {
                    Id = noteModel.Id,
                    Content = noteModel.Content,
                    UpdatedAt = noteModel.UpdatedAt,
                    DiagnosisFileId = diagnosisFileId
                });
            }

            return notes;
        }

        /// <summary>
        /// Builds a DTO for a newly received document with Id 0, every date set to
        /// default(DateTime), states New or NotCollected, DeletedState false, and empty incident
        /// and note lists. FileExtension is copied without the .pdf fallback used in the other
        /// overload. UploadTrigger is Automatic when auto-upload is on and Manual otherwise, and
        /// SaveTrigger comes from CalculateSaveTrigger.
        /// </summary>
        public DiagnosisFile FromDomain(IncomingDocumentModel incomingDocumentModel, UserSettingsModel currentSettings)
        {
            return new DiagnosisFile
            {
                Id = 0,
                Brand = incomingDocumentModel.Brand,
                CollectedDate = default(DateTime),
                CollectedState = CollectedState.NotCollected,
                DealerCode = incomingDocumentModel.DealerCode,
                DiagnosisFileType = incomingDocumentModel.DiagnosisFileType,
                EcuDiogenesName = incomingDocumentModel.EcuDiogenesName,
                FileExtension = incomingDocumentModel.FileExtension,
                Filename = incomingDocumentModel.Filename,
                Incidents = new List<Incident>(),
                ModelList = incomingDocumentModel.ModelList,
                ModelRangeName = incomingDocumentModel.ModelRangeName,
                Notes = new List<Note>(),
                Odometer = incomingDocumentModel.Odometer,
                OrderNumber = incomingDocumentModel.OrderNumber,
                PrintedDate = default(DateTime),
                PrintedState = PrintState.New,
                ReceivedDate = incomingDocumentModel.ReceivedDate,
                SourcePath = incomingDocumentModel.SourcePath,
                WorkingPath = incomingDocumentModel.WorkingPath,
                SourceApplication = incomingDocumentModel.SourceApplication,
                VehicleId = incomingDocumentModel.VehicleId,
                UserInput = incomingDocumentModel.UserInput,
                UploadDate = default(DateTime),
                UploadState = UploadState.New,
                UploadTrigger = currentSettings.IsAutoUploadReceivedDocument ? UploadTrigger.Automatic : UploadTrigger.Manual,
                SavedDate = default(DateTime),
                SavedState = SaveState.New,
                SaveTrigger = CalculateSaveTrigger(currentSettings.IsAutoSaveReceivedDocument,incomingDocumentModel.OverwriteSaveSetting),
                DeletedDate = default(DateTime),
                DeletedState = false
            };
        }

        /// <summary>
        /// Rebuilds the domain model through its constructor with named arguments; incidents and
        /// notes are converted by the FromDto overloads below.
        /// </summary>
        public BaseFileModel FromDto(DiagnosisFile diagnosisFile)
        {
            return new BaseFileModel(
                id: diagnosisFile.Id,
                filename: diagnosisFile.Filename,
                lastUsedFilename: diagnosisFile.LastUsedFilename,
                fileExtension: diagnosisFile.FileExtension,
                sourcePath: diagnosisFile.SourcePath,
                workingPath: diagnosisFile.WorkingPath,
                receivedDate: diagnosisFile.ReceivedDate,
                sourceApplication: diagnosisFile.SourceApplication,
                vehicleId: diagnosisFile.VehicleId,
                orderNumber: diagnosisFile.OrderNumber,
                modelRangeName: diagnosisFile.ModelRangeName,
                brand: diagnosisFile.Brand,
                modelList: diagnosisFile.ModelList,
                dealerCode: diagnosisFile.DealerCode,
                diagnosisFileType: diagnosisFile.DiagnosisFileType,
                ecuDiogenesName: diagnosisFile.EcuDiogenesName,
                odometer: diagnosisFile.Odometer,

                uploadDate: diagnosisFile.UploadDate,
                uploadState: diagnosisFile.UploadState,
                uploadTrigger: diagnosisFile.UploadTrigger,
                savedDate: diagnosisFile.SavedDate,
                savedState: diagnosisFile.SavedState,
                saveTrigger: diagnosisFile.SaveTrigger,
                printedDate: diagnosisFile.PrintedDate,
                printedState: diagnosisFile.PrintedState,
                collectedDate: diagnosisFile.CollectedDate,
                collectedState: diagnosisFile.CollectedState,
                deletedState: diagnosisFile.DeletedState,
                deletedDate: diagnosisFile.DeletedDate,
                userInput: diagnosisFile.UserInput,
                incidents: FromDto(diagnosisFile.Incidents),
                note: FromDto(diagnosisFile.Notes)
            );
        }

        /// <summary>
        /// The incidents list must be non-null because Any() is called on it directly, unlike
        /// FromDomain, which accepts null; an empty list gives an empty result.
        /// </summary>
        public List<IncidentModel> FromDto(List<Incident> incidents)
        {
            List<IncidentModel> incidentModels = new List<IncidentModel>();

            if (incidents.Any())
            {
                foreach (var incident in incidents)
                {
                    // IncidentModel takes the occurrence time, the message, the operation type and
                    // the id, in that order.
                    incidentModels.Add(new IncidentModel(
                        incident.OccurredAt,
                        incident.FailureMessage,
                        incident.FailedOperationType,
                        incident.Id));
                }
            }

            return incidentModels;
        }

        /// <summary>
        /// Keeps only the most recently updated note, so notes updated at 09:00 and 11:00 give the
        /// 11:00 one. An empty list gives null, and the list must not be null.
        /// </summary>
        public NoteModel FromDto(List<Note> notes)
        {
            if (!notes.Any())
                return null;

            // OrderByDescending is a stable sort, so among notes with equal UpdatedAt the one
            // earlier in the list is chosen.
            Note note = notes.OrderByDescending(n => n.UpdatedAt).First();
            return new NoteModel(note.Content, note.UpdatedAt, note.Id);
        }

        /// <summary>
        /// Example: override null with auto-save on gives Automatic; an override of false gives
        /// Manual whatever the setting says.
        /// </summary>
        private SaveTrigger CalculateSaveTrigger(bool isAutoSaveReceivedDocument, bool? overwriteSaveSetting)
        {
            // A non-null override decides on its own: false gives Manual and true gives Automatic.
            if (overwriteSaveSetting != null)
            {
                if (overwriteSaveSetting == false)
                {
                    return SaveTrigger.Manual;
                }

                return SaveTrigger.Automatic;
            }

            // Without an override, the user's auto-save setting decides.
            if (isAutoSaveReceivedDocument == false)
            {
                return SaveTrigger.Manual;
            }

            return SaveTrigger.Automatic;
        }
    }
}
