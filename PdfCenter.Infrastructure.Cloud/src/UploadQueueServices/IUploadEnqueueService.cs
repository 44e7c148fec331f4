/*
 * Offers asynchronous enqueueing for normal, post-crash and missing-authentication cases, plus
 * synchronous forced enqueueing of one file model.
 */
using System.Threading.Tasks;

using PdfCenter.Domain.Model;

namespace PdfCenter.Infrastructure.Cloud.UploadQueueServices
{
    public interface IUploadEnqueueService
    {
        Task Enqueue();
        Task ReEnqueueUploadingFilesAfterProgramCrash();
        void ForceEnqueue(BaseFileModel baseFileModel);
        Task ReEnqueueFilesWithMissingAuthentication();
    }
}
