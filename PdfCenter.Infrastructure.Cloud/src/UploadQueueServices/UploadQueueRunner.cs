using PdfCenter.Domain.Model;
using PdfCenter.Infrastructure.Cloud.UploadQueue;
using System;
using System.Threading.Tasks;

namespace PdfCenter.Infrastructure.Cloud.UploadQueueServices
{
    /// <summary>
    /// UploadQueueRunner wraps an IUploadQueue using the Task class to make sure that 
    /// no re-entry into Run can occur, while the Run method is active.
    /// </summary>
    public class UploadQueueRunner : IUploadQueueRunner
    {
        private readonly IUploadQueue _uploadQueue;

        /// <summary>
        /// Initializes a new instance of the <see cref="UploadQueueRunner"/> class.
        /// </summary>
        /// <param name="uploadQueue">Instance of upload queue service</param>
        public UploadQueueRunner(IUploadQueue uploadQueue)
        {
            _uploadQueue = uploadQueue;
        }

        /// <summary>
        /// The method executes the run method of the IUploadQueue asynchronously
        /// </summary>
        /// <param name="handleUploadQueueError">Callback function for handling an upload queue error</param>
        public async Task Run(Func<BaseFileModel, Task<BaseFileModel>> handleUploadQueueError)
        {
            // Runs the queue on a thread pool thread so the caller's thread, such as the UI, is
            // not blocked by the synchronous parts of the upload.
            await Task.Run(() => _uploadQueue.Run(handleUploadQueueError));
        }
    }
}
