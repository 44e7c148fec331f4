/*
 * Groups the enqueue service, the queue runner and the queue events behind one access point.
 */
using PdfCenter.Domain.Queue;

namespace PdfCenter.Infrastructure.Cloud.UploadQueueServices
{
    public interface IUploadQueueServiceProvider
    {
        IUploadEnqueueService UploadEnqueueService { get; }
        IUploadQueueRunner UploadQueueRunner { get; }
        IUploadQueueEvents UploadQueueEvents { get; }
    }
}
