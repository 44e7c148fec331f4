/*
 * Stores and reads diagnosis files, with their incidents and notes, through ApplicationDbContext
 * at the configured database location. Every public method first awaits AwaitSemaphore on this
 * instance's SynchronizationAwaiter and keeps the result until its context is disposed. It then
 * opens a fresh context for that one call, so the entities it returns are no longer tracked. Reads
 * eager-load Incidents and Notes because the context is gone once they return. Update reloads the
 * stored file, syncs both child collections in the same context and writes everything with one
 * SaveChangesAsync, trimming the oldest incident when more than five are stored. The other queries
 * pick files by upload or save state for the upload and save-to-disk work.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using PdfCenter.Domain.Database;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.Infrastructure.Database.DTO;
using PdfCenter.Infrastructure.Database.Tools;
using Common.Logging;

namespace PdfCenter.Infrastructure.Database.Repositories
{
    public class DiagnosisFileRepository : IDiagnosisFileRepository
    {
        private readonly IDiagnosisFileRepositorySettings _repositorySettings;

        /// <summary>
        /// Created once per repository in the constructor, so only calls on this instance share it;
        /// every public method awaits it before touching the database.
        /// </summary>
        private readonly SynchronizationAwaiter _synchronizationAwaiter;

        /// <summary>
        /// DatabaseLogger records data operations, Logger is named after this class, and the two
        /// specific loggers receive the upload and save-to-disk counts separately.
        /// </summary>
        private static readonly ILog DatabaseLogger = LogManager.GetLogger("DatabaseLogger");

        private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

        private static readonly ILog SpecificSaveLogger = LogManager.GetLogger("SaveToDiskLogger");

        private static readonly ILog SpecificUploadLogger = LogManager.GetLogger("UploadLogger");

        public DiagnosisFileRepository(IDiagnosisFileRepositorySettings repositorySettings)
        {
            Logger.Trace("Enter DiagnosisFileRepository");
            _repositorySettings = repositorySettings;
            _synchronizationAwaiter = new SynchronizationAwaiter();
        }

        /// <summary>
        /// The Id is only filled in by SaveChangesAsync, so it is read afterwards; incidents and
        /// notes reachable from newFile are added with it, because DbSet.Add adds the whole graph.
        /// </summary>
        public async Task<int> AddNewFile(DiagnosisFile newFile)
        {
            Logger.Trace("enter AddNewFile");
            using (await _synchronizationAwaiter.AwaitSemaphore())
            {
                using (ApplicationDbContext context = new ApplicationDbContext(_repositorySettings.DatabaseLocation))
                {
                    DatabaseLogger.Info($"AddNewFile: {newFile}");
                    context.DiagnosisFiles.Add(newFile);
                    await context.SaveChangesAsync();
                    return newFile.Id;
                }
            }
        }

        /// <summary>
        /// Returns every stored file with both child collections; an empty table gives an empty
        /// list.
        /// </summary>
        public async Task<List<DiagnosisFile>> AllFiles()
        {
            Logger.Trace("enter AllFiles");
            using (await _synchronizationAwaiter.AwaitSemaphore())
            {
                using (ApplicationDbContext context = new ApplicationDbContext(_repositorySettings.DatabaseLocation))
                {
                    List<DiagnosisFile> diagnosisFileList = await context.DiagnosisFiles.Include(file => file.Incidents).Include(file => file.Notes).ToListAsync();
                    DatabaseLogger.Info($"AllFiles: Returning {diagnosisFileList.Count} elements.");
                    return diagnosisFileList;
                }
            }
        }

        /// <summary>
        /// Throws through FirstAsync when no file has this id.
        /// </summary>
        public async Task<DiagnosisFile> GetFileById(int id)
        {
            DatabaseLogger.Trace($"enter GetFileById with {id}");
            using (await _synchronizationAwaiter.AwaitSemaphore())
            {
                using (ApplicationDbContext context = new ApplicationDbContext(_repositorySettings.DatabaseLocation))
                {
                    return await GetFileByIdInternal(context, id);
                }
            }
        }

        /// <summary>
        /// SetValues copies only scalar properties onto the tracked copy, so child changes go
        /// through the two helpers; all of it is written by the single SaveChangesAsync, so a
        /// failure there stores none of it.
        /// </summary>
        public async Task Update(DiagnosisFile updatedFile)
        {
            Logger.Trace("enter Update");
            using (await _synchronizationAwaiter.AwaitSemaphore())
            {
                using (ApplicationDbContext context = new ApplicationDbContext(_repositorySettings.DatabaseLocation))
                {
                    DatabaseLogger.Info($"Update (incoming): {updatedFile}");
                    // Throws before any change when the id is unknown, which also guarantees that
                    // the helpers' later lookups of this file are not null.
                    DiagnosisFile fileFromContext = await GetFileByIdInternal(context, updatedFile.Id);
                    context.Entry(fileFromContext).CurrentValues.SetValues(updatedFile);
                    await UpdateRelatedNotes(context, updatedFile);
                    await UpdateRelatedIncidents(context, updatedFile);
                    await context.SaveChangesAsync();
                    DatabaseLogger.Info($"Update (done): {updatedFile}");
                }
            }
        }

        /// <summary>
        /// Shared by GetFileById and Update so the file is tracked by the caller's context and its
        /// Incidents and Notes are already loaded for the helpers.
        /// </summary>
        private static async Task<DiagnosisFile> GetFileByIdInternal(ApplicationDbContext context, int diagnosisFileId)
        {
            DiagnosisFile result = await context.DiagnosisFiles.Where(file => file.Id == diagnosisFileId).Include(file => file.Incidents).Include(file => file.Notes).FirstAsync();
            DatabaseLogger.Info($"GetFileById: {result}");

            return result;
        }

        /// <summary>
        /// Only adds incidents whose Id is not found yet; incidents that already exist keep their
        /// stored values.
        /// </summary>
        private static async Task UpdateRelatedIncidents(ApplicationDbContext context, DiagnosisFile updatedFile)
        {
            foreach (Incident incident in updatedFile.Incidents)
            {
                Incident? incidentFromContext = await context.Incidents.FindAsync(incident.Id);
                if (incidentFromContext == null)
                {
                    DatabaseLogger.Info($"Add new incident to context.");
                    context.Incidents.Add(incident);
                }
            }

            // FindAsync returns the instance already tracked from GetFileByIdInternal instead of
            // querying again.
            DiagnosisFile? fileInContext = await context.DiagnosisFiles.FindAsync(updatedFile.Id);
            // Query().Count() counts rows already in the database, so incidents added during this
            // call are not included.
            int amount = context.Entry(fileInContext!).Collection(d => d.Incidents).Query().Count();

            // At most one incident goes per call, the one with the earliest OccurredAt among the
            // loaded incidents: 6 stored leave 5 after the save, while 8 stored and none added
            // leave 7.
            if (amount > 5)
            {
                Incident? deleteIncident = fileInContext?.Incidents.OrderBy(i => i.OccurredAt).FirstOrDefault();
                if (deleteIncident != null)
                {
                    DatabaseLogger.Info($"Delete incident with id '{deleteIncident.Id}' from context.");
                    context.Incidents.Remove(deleteIncident);
                }
            }
        }

        /// <summary>
        /// Makes the stored notes match updatedFile.Notes by Id. Example: stored 1, 2, 3 and
        /// incoming 2 plus one whose Id is not in the table leave that new note and 2 with fresh
        /// values, while 1 and 3 are deleted. An empty incoming list deletes all notes of the file.
        /// </summary>
        private static async Task UpdateRelatedNotes(ApplicationDbContext context, DiagnosisFile updatedFile)
        {
            foreach (Note note in updatedFile.Notes)
            {
                Note? noteFromContext = await context.Notes.FindAsync(note.Id);
                if (noteFromContext == null)
                {
                    DatabaseLogger.Info($"Add new note to context.");
                    context.Notes.Add(note);
                }
                else
                {
                    DatabaseLogger.Info($"Update note with id '{note.Id}' in context.");
                    context.Entry(noteFromContext).CurrentValues.SetValues(note);
                }
            }

            DiagnosisFile? fileInContext = await context.DiagnosisFiles.FindAsync(updatedFile.Id);
            // Copies the loaded notes into a list before removing any, so the loop does not walk a
            // collection the context may change.
            List<Note> notesInContext = fileInContext?.Notes.ToList() ?? new List<Note>();
            foreach (Note note in notesInContext.Where(note => updatedFile.Notes.All(n => n.Id != note.Id)).ToList())
            {
                DatabaseLogger.Info($"Delete note with id '{note.Id}' from context.");
                context.Notes.Remove(note);
            }
        }

        /// <summary>
        /// Files whose upload is queued or in work (picked up again after a crash); the count is
        /// logged only when there is at least one.
        /// </summary>
        public async Task<List<DiagnosisFile>> QueuedUploads()
        {
            Logger.Trace("enter QueuedUploads");
            using (await _synchronizationAwaiter.AwaitSemaphore())
            {
                using (ApplicationDbContext context = new ApplicationDbContext(_repositorySettings.DatabaseLocation))
                {
                    List<DiagnosisFile> diagnosisFileList = await context.DiagnosisFiles.Where(file => file.UploadState == UploadState.Queued || file.UploadState == UploadState.Uploading).Include(file => file.Incidents).Include(file => file.Notes).ToListAsync();
                    if (diagnosisFileList.Count > 0)
                    {
                        DatabaseLogger.Info($"QueuedUploads: Returning {diagnosisFileList.Count} elements.");
                        SpecificUploadLogger.Info($"QueuedUploads: Returning {diagnosisFileList.Count} elements.");
                    }
                    return diagnosisFileList;
                }
            }
        }
        /// <summary>
        /// Files whose upload state is Unauthorized, logged the same way.
        /// </summary>
        public async Task<List<DiagnosisFile>> UnauthorizedUploads()
        {
            Logger.Trace("enter UnauthorizedUploads");
            using (await _synchronizationAwaiter.AwaitSemaphore())
            {
                using (ApplicationDbContext context = new ApplicationDbContext(_repositorySettings.DatabaseLocation))
                {
                    List<DiagnosisFile> diagnosisFileList = await context.DiagnosisFiles.Where(file => file.UploadState == UploadState.Unauthorized).Include(file => file.Incidents).Include(file => file.Notes).ToListAsync();
                    if (diagnosisFileList.Count > 0)
                    {
                        DatabaseLogger.Info($"UnauthorizedUploads: Returning {diagnosisFileList.Count} elements.");
                        SpecificUploadLogger.Info($"UnauthorizedUploads: Returning {diagnosisFileList.Count} elements.");
                    }
                    return diagnosisFileList;
                }
            }
        }

        public async Task<List<DiagnosisFile>> UploadQueueableFiles()
        {
            Logger.Trace("enter UploadQueueableFiles");
            using (await _synchronizationAwaiter.AwaitSemaphore())
            {
                using (ApplicationDbContext context = new ApplicationDbContext(_repositorySettings.DatabaseLocation))
                {
                    // && binds tighter than ||, so this matches WaitForRetry, or New only when the
                    // upload trigger is Automatic; a New file with another trigger is left out.
                    List<DiagnosisFile> diagnosisFileList = await context.DiagnosisFiles
                        .Where(file => file.UploadState == UploadState.WaitForRetry || file.UploadTrigger == UploadTrigger.Automatic && file.UploadState == UploadState.New)
                        .Include(file => file.Incidents)
                        .Include(file => file.Notes)
                        .ToListAsync();
                    if (diagnosisFileList.Count > 0)
                    {
                        DatabaseLogger.Info($"UploadQueueableFiles: Returning {diagnosisFileList.Count} elements.");
                        SpecificUploadLogger.Info($"UploadQueueableFiles: Returning {diagnosisFileList.Count} elements.");
                    }
                    return diagnosisFileList;
                }
            }
        }

        /// <summary>
        /// Same Queued or in-work filter as QueuedUploads, but on SavedState; unlike the other lists
        /// it logs the count even when it is zero.
        /// </summary>
        public async Task<List<DiagnosisFile>> QueuedSaveFiles()
        {
            Logger.Trace("enter QueuedSaveFiles");
            using (await _synchronizationAwaiter.AwaitSemaphore())
            {
                using (ApplicationDbContext context = new ApplicationDbContext(_repositorySettings.DatabaseLocation))
                {
                    List<DiagnosisFile> diagnosisFileList = await context.DiagnosisFiles.Where(file => file.SavedState == SaveState.Queued || file.SavedState == SaveState.Saving).Include(file => file.Incidents).Include(file => file.Notes).ToListAsync();
                    DatabaseLogger.Info($"QueuedSaveFiles: Returning {diagnosisFileList.Count} elements.");
                    SpecificSaveLogger.Info($"QueuedSaveFiles: Returning {diagnosisFileList.Count} elements.");
                    return diagnosisFileList;
                }
            }
        }

        public async Task<List<DiagnosisFile>> SaveToDiskQueueableFiles()
        {
            Logger.Trace("enter SaveToDiskQueueableFiles");
            using (await _synchronizationAwaiter.AwaitSemaphore())
            {
                using (ApplicationDbContext context = new ApplicationDbContext(_repositorySettings.DatabaseLocation))
                {
                    // Matches SavedState New with an Automatic save trigger; unlike
                    // UploadQueueableFiles there is no retry case.
                    List<DiagnosisFile> diagnosisFileList = await context.DiagnosisFiles.Where(file => file.SaveTrigger == SaveTrigger.Automatic && file.SavedState == SaveState.New).Include(file => file.Incidents).Include(file => file.Notes).ToListAsync();
                    if (diagnosisFileList.Count > 0)
                    {
                        DatabaseLogger.Info($"SaveToDiskQueueableFiles: Returning {diagnosisFileList.Count} elements.");
                        SpecificSaveLogger.Info($"SaveToDiskQueueableFiles: Returning {diagnosisFileList.Count} elements.");
                    }

                    return diagnosisFileList;
                }
            }
        }
    }
}
