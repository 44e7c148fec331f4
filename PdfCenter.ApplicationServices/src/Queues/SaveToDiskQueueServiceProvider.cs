/*
 * Builds one SaveToDiskQueue from the user settings, the queue settings, the folder operations,
 * the metadata inspector and the document combiner. It then exposes that queue three ways: through
 * an enqueue service that fills it from the repository, through a runner that processes it, and as
 * the event source itself. All three share the same instance, so the files added through
 * SaveToDiskEnqueueService are the ones the runner handles and the events report.
 */
using PdfCenter.Domain;
using PdfCenter.Domain.FileSystem;
using PdfCenter.Domain.Queue;
using PdfCenter.Infrastructure.Database;
using PdfCenter.Infrastructure.FS;
using PdfCenter.Infrastructure.FS.SaveToDiskQueue;
using PdfCenter.Infrastructure.FS.SaveToDiskQueueServices;
using PdfCenter.Infrastructure.PortableDocuments;

namespace PdfCenter.ApplicationServices.Queues
{
    public class SaveToDiskQueueServiceProvider : ISaveToDiskQueueServiceProvider
    {
        public ISaveToDiskEnqueueService SaveToDiskEnqueueService { get; }

        public ISaveFileToDiskQueueEvents SaveFileToDiskQueueEvents { get; }

        public ISaveToDiskQueueRunner SaveToDiskQueueRunner { get; }

        public SaveToDiskQueueServiceProvider(UserSettingsSingleton userSettings,
            ISaveToDiskQueueSettings queueSettings,
            IDiagnosisFileRepository diagnosisFileRepository,
            IFileRepositoryMapper fileRepositoryMapper,
            IFolderOperations folderOperations,
            IRequiredDocumentMetaDataInspector requiredDocumentMetaDataInspector,
            IDocumentCombineService documentCombineService)
        {
            var saveToDiskQueue = new SaveToDiskQueue(userSettings, queueSettings, folderOperations,
                requiredDocumentMetaDataInspector, documentCombineService);

            SaveToDiskEnqueueService = new SaveToDiskEnqueueService(saveToDiskQueue, diagnosisFileRepository, fileRepositoryMapper);
            SaveToDiskQueueRunner = new SaveToDiskQueueRunner(saveToDiskQueue);
            // The queue object implements the events interface itself, so subscribers attach
            // directly to it.
            SaveFileToDiskQueueEvents = saveToDiskQueue;
        }
    }
}
