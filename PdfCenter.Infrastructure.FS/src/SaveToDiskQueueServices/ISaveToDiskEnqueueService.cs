/*
 * Defines save-to-disk queue contracts: enqueuing, forced enqueuing of given models and re-queuing
 * uploads left by a crash; a runner processing the queue; and a provider exposing these with the
 * queue's events.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using PdfCenter.Domain.Queue;
using PdfCenter.Domain.Model;

namespace PdfCenter.Infrastructure.FS.SaveToDiskQueueServices
{
    public interface ISaveToDiskEnqueueService
    {
        Task Enqueue();
        void ForceEnqueue(BaseFileModel baseFileModel);
        void ForceEnqueue(List<BaseFileModel> baseFileModels);
        Task ReEnqueueUploadingFilesAfterProgramCrash();
    }

    public interface ISaveToDiskQueueRunner
    {
        /// <summary>
        /// The callback maps a file model to one carrying the user's freestyle-option input.
        /// </summary>
        Task Run(System.Func<BaseFileModel, BaseFileModel> getUserInputForSaveToDiskFreestyleOption);
    }

    public interface ISaveToDiskQueueServiceProvider
    {
        ISaveFileToDiskQueueEvents SaveFileToDiskQueueEvents { get; }
        ISaveToDiskEnqueueService SaveToDiskEnqueueService { get; }
        ISaveToDiskQueueRunner SaveToDiskQueueRunner { get; }
    }
}
