/*
 * Async contract for diagnosis files: add one and get an int, list them all, fetch one by id,
 * update one, and query the files to queue for upload or for saving to disk.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PdfCenter.Infrastructure.Database.DTO;

namespace PdfCenter.Infrastructure.Database
{
    public interface IDiagnosisFileRepository
    {
        Task<int> AddNewFile(DiagnosisFile newFile);
        Task<List<DiagnosisFile>> AllFiles();
        Task<DiagnosisFile> GetFileById(int id);
        Task Update(DiagnosisFile updatedFile);

        Task<List<DiagnosisFile>> QueuedUploads();
        Task<List<DiagnosisFile>> UnauthorizedUploads();
        Task<List<DiagnosisFile>> UploadQueueableFiles();

        Task<List<DiagnosisFile>> QueuedSaveFiles();
        Task<List<DiagnosisFile>> SaveToDiskQueueableFiles();
    }
}
