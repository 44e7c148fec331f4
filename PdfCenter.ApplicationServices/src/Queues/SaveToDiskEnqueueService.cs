/*
 * Feeds the save-to-disk queue with diagnosis files. Enqueue and the crash re-enqueue read DTOs
 * from the repository, map each one to a BaseFileModel and add them to the queue as one list. The
 * two queries differ: one returns files eligible for saving, and the other returns files the
 * repository records as already queued for saving. ForceEnqueue bypasses the repository and adds
 * the given models directly.
 */
using System.Linq;
using System.Threading.Tasks;
using PdfCenter.Domain.FileSystem;
using PdfCenter.Domain.Queue;
using PdfCenter.Infrastructure.Database;
using PdfCenter.Infrastructure.FS.SaveToDiskQueueServices;

namespace PdfCenter.ApplicationServices.Queues
{
    public class SaveToDiskEnqueueService : ISaveToDiskEnqueueService
    {
        private readonly IDiagnosisFileRepository _diagnosisFileRepository;
        private readonly IFileRepositoryMapper _fileRepositoryMapper;
        private readonly ISaveToDiskQueue _saveToDiskQueue;

        public SaveToDiskEnqueueService(ISaveToDiskQueue saveToDiskQueue,
            IDiagnosisFileRepository diagnosisFileRepository,
            IFileRepositoryMapper fileRepositoryMapper)
        {
            _saveToDiskQueue = saveToDiskQueue;
            _diagnosisFileRepository = diagnosisFileRepository;
            _fileRepositoryMapper = fileRepositoryMapper;
        }

        public async Task Enqueue()
        {
            // ToList runs the mapper over every DTO before the queue receives the list.
            var saveToDiskQueueableFiles = (await _diagnosisFileRepository.SaveToDiskQueueableFiles()).Select(_fileRepositoryMapper.FromDto).ToList();

            _saveToDiskQueue.AddDiagnosisFileListToQueue(saveToDiskQueueableFiles);
        }

        public void ForceEnqueue(Domain.Model.BaseFileModel baseFileModel)
        {
            _saveToDiskQueue.AddDiagnosisFileToQueue(baseFileModel);
        }

        public void ForceEnqueue(System.Collections.Generic.List<Domain.Model.BaseFileModel> baseFileModels)
        {
            // An empty list adds nothing, and a null list throws a NullReferenceException before
            // anything is queued.
            baseFileModels.ForEach(ForceEnqueue);
        }

        public async Task ReEnqueueUploadingFilesAfterProgramCrash()
        {
            // Reads QueuedSaveFiles, the rows marked as queued for saving, so they can be queued
            // again after a restart.
            var saveToDiskQueueableFiles = (await _diagnosisFileRepository.QueuedSaveFiles()).Select(_fileRepositoryMapper.FromDto).ToList();

            _saveToDiskQueue.AddDiagnosisFileListToQueue(saveToDiskQueueableFiles);
        }
    }
}
