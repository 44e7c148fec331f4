/*
 * Wraps the blocking queue drain in a thread-pool task so awaiting callers are not blocked. The
 * freestyle-name callback is passed straight through and therefore runs on that worker thread.
 */
using System;
using System.Threading.Tasks;
using PdfCenter.Domain.Model;
using PdfCenter.Domain.Queue;

namespace PdfCenter.Infrastructure.FS.SaveToDiskQueueServices
{
    public class SaveToDiskQueueRunner : ISaveToDiskQueueRunner
    {
        private readonly ISaveToDiskQueue _queue;

        public SaveToDiskQueueRunner(ISaveToDiskQueue queue)
        {
            _queue = queue;
        }

        public async Task Run(Func<BaseFileModel, BaseFileModel> getUserInputForSaveToDiskFreestyleOption)
        {
            await Task.Run(() => _queue.Run(getUserInputForSaveToDiskFreestyleOption));
        }
    }
}
