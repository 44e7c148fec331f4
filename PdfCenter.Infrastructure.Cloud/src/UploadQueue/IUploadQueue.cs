/*
 * Adds file models singly or as a list; Run takes an asynchronous error-handling callback that
 * maps one BaseFileModel to another.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using PdfCenter.Domain.Model;

namespace PdfCenter.Infrastructure.Cloud.UploadQueue
{
    public interface IUploadQueue
    {
        void AddDiagnosisFileToQueue(BaseFileModel baseFileModel);
        void AddDiagnosisFileListToQueue(List<BaseFileModel> baseFileModels);
        Task Run(Func<BaseFileModel, Task<BaseFileModel>> handleUploadQueueError);
    }
}
