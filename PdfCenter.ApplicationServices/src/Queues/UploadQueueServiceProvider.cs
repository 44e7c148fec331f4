/*
 * Creates one UploadQueue from the upload settings, the document upload service, the logout
 * service and the document combiner. That queue is exposed as the event source, through an
 * UploadEnqueueService that fills it from the repository, and through an UploadQueueRunner that
 * processes it. Because all three wrap the same instance, the files enqueued here are the ones the
 * runner uploads and the events report.
 */
using PdfCenter.Domain.Queue;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService;
using PdfCenter.Infrastructure.Cloud.UploadQueue;
using PdfCenter.Infrastructure.Cloud.UploadQueueServices;
using PdfCenter.Infrastructure.Database;
using PdfCenter.Infrastructure.PortableDocuments;
using PdfCenter.Infrastructure.SingleSignOn;

namespace PdfCenter.ApplicationServices.Queues
{
    public class UploadQueueServiceProvider : IUploadQueueServiceProvider
    {
        public UploadQueueServiceProvider(IUploadQueueSettings uploadQueueSettings,
            IDiagnosisFileRepository diagnosisFileRepository,
            IFileRepositoryMapper fileRepositoryMapper,
            IGarritecDocumentUploadService garritecDocumentUploadService,
            ILogoutService logoutService,
            IDocumentCombineService documentCombineService)
        {
            var uploadQueue = new UploadQueue(uploadQueueSettings, garritecDocumentUploadService, logoutService,
                documentCombineService);

            // The queue object implements the events interface itself, so subscribers attach
            // directly to it.
            UploadQueueEvents = uploadQueue;
            UploadEnqueueService = new UploadEnqueueService(uploadQueue, diagnosisFileRepository, fileRepositoryMapper);
            UploadQueueRunner = new UploadQueueRunner(uploadQueue);
        }
        /// <summary>
        /// These get-only properties are set only in the constructor, so they keep referring to the
        /// same queue for the provider's lifetime.
        /// </summary>
        public IUploadEnqueueService UploadEnqueueService { get; }
        public IUploadQueueEvents UploadQueueEvents { get; }
        public IUploadQueueRunner UploadQueueRunner { get; }
    }
}
