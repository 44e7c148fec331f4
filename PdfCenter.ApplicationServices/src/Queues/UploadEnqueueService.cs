/*
 * Loads diagnosis files from the repository, maps each DTO to a BaseFileModel and hands the list
 * to the upload queue. Three repository queries decide which files are loaded. Enqueue takes the
 * files eligible for upload, ReEnqueueUploadingFilesAfterProgramCrash takes the files recorded as
 * queued uploads, and ReEnqueueFilesWithMissingAuthentication takes the files left unauthorized.
 * ForceEnqueue skips the repository and adds the given models directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PdfCenter.Domain.Model;
using PdfCenter.Infrastructure.Cloud.UploadQueue;
using PdfCenter.Infrastructure.Cloud.UploadQueueServices;
using PdfCenter.Infrastructure.Database;

namespace PdfCenter.ApplicationServices.Queues
{
    public class UploadEnqueueService : IUploadEnqueueService
    {
        private readonly IDiagnosisFileRepository _diagnosisFileRepository;
        private readonly IFileRepositoryMapper _fileRepositoryMapper;
        private readonly IUploadQueue _queue;

        public UploadEnqueueService(IUploadQueue queue,
            IDiagnosisFileRepository diagnosisFileRepository,
            IFileRepositoryMapper fileRepositoryMapper)
        {
            _queue = queue;
            _diagnosisFileRepository = diagnosisFileRepository;
            _fileRepositoryMapper = fileRepositoryMapper;
        }

        public async Task Enqueue()
        {
            // ToList runs the mapping for every file before the queue receives the list.
            var uploadQueueableFiles = (await _diagnosisFileRepository.UploadQueueableFiles()).Select(_fileRepositoryMapper.FromDto).ToList();
            _queue.AddDiagnosisFileListToQueue(uploadQueueableFiles);
        }

        public void ForceEnqueue(BaseFileModel fileModel)
        {
            _queue.AddDiagnosisFileToQueue(fileModel);
        }

        public void ForceEnqueue(List<BaseFileModel> fileModels)
        {
            // An empty list adds nothing, and a null list throws a NullReferenceException.
            fileModels.ForEach(ForceEnqueue);
        }

        public async Task ReEnqueueUploadingFilesAfterProgramCrash()
        {
            var uploadQueueableFiles = (await _diagnosisFileRepository.QueuedUploads()).Select(_fileRepositoryMapper.FromDto).ToList();
            _queue.AddDiagnosisFileListToQueue(uploadQueueableFiles);
        }

        public async Task ReEnqueueFilesWithMissingAuthentication()
        {
            // Picks up uploads the repository marks as unauthorized so they can be sent again once
            // authentication is available.
            var uploadQueueableFiles = (await _diagnosisFileRepository.UnauthorizedUploads()).Select(_fileRepositoryMapper.FromDto).ToList();
            _queue.AddDiagnosisFileListToQueue(uploadQueueableFiles);
        }
    }
}
