/*
 * Declares the application layer's contract. Events report file saves and uploads, database
 * entries being created, updated or denied, a mismatch in the default printer setting, and changed
 * user settings. Async operations scan new files into the incoming queue, record each save and
 * print stage by file id, store notes and user-corrected data, and read or change user and printer
 * settings. Callers subscribe to the events rather than polling for these results.
 */
using System;
using System.Collections.Generic;
using PdfCenter.Domain.Model;
using PdfCenter.Domain.Queue;
using PdfCenter.Infrastructure.Database.DTO;
using System.Threading.Tasks;
using PdfCenter.Domain.FileSystem;

namespace PdfCenter.ApplicationServices
{
    public interface IApplicationService
    {
        event EventHandler<FileSavedEventArgs> FileSavedSuccessfully;

        event EventHandler<BaseFileEventArgs> FileUploadedSuccessfully;

        event EventHandler<DocumentEntryCreatedInDatabaseEventArgs> DocumentEntryCreatedInDatabase;

        event EventHandler<BaseFileEventArgs> DocumentEntryUpdatedInDatabase;

        event EventHandler<FileCopiedEventArgs> DocumentEntryDeniedInDatabase;

        event EventHandler DefaultPrinterSettingMismatchFound;

        event EventHandler UserSettingsUpdated;

        Task ScanAndSendNewFilesToIncomingQueue();

        void StartIncomingDequeue();

        /// <summary>
        /// Identifies the file by its model id and carries the corrected order number, dealer code,
        /// vehicle id and the raw user input.
        /// </summary>
        Task UpdateUserCorrectedData(int baseFileModelId, string orderNumber, string dealerCode, string vehicleId, string userInput);

        Task<List<BaseFileModel>> AllFiles();

        Task FileCollected(int id);

        Task FilePrinted(int id);

        /// <summary>
        /// Failure stages take the incidents to record along with the file id; the success and
        /// in-progress stages take only the id.
        /// </summary>
        Task FilePrintFailed(int id, List<IncidentModel> incidents);

        Task FilePrinting(int id);

        Task FileSaved(FileSavedEventArgs e);

        Task FileSaveFailed(int id, List<IncidentModel> incidents);

        Task FileSaving(int id);

        Task<BaseFileModel> InsertOrUpdateNote(int baseFileModelId, NoteModel note);

        /// <summary>
        /// Two overloads accept either the domain settings model or the database DTO.
        /// </summary>
        Task UpdateUserSettings(UserSettingsModel userSettingsModel);

        Task UpdateUserSettings(UserSettings userSettingsDto);

        Task UpdateUserSettingSetDiagnosisPdfPrinterAsDefaultPrinter(bool newValue);

        void LogPrinterSettings();

        Task SynchronizePrinterSettings();

        void MissingAuthenticationSolved();

        Task<bool> CheckServerReachability();

        void PublishCurrentSettings();
    }
}
