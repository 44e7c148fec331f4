/*
 * Runs the queue asynchronously, given a callback mapping a file model asynchronously.
 */
using System;
using System.Threading.Tasks;

using PdfCenter.Domain.Model;

namespace PdfCenter.Infrastructure.Cloud.UploadQueueServices
{
    public interface IUploadQueueRunner
    {
        Task Run(Func<BaseFileModel, Task<BaseFileModel>> handleUploadQueueError);
    }
}
