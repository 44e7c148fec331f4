/*
 * Lets callers enter a section one at a time by awaiting a single-slot semaphore and receiving a
 * wrapper whose disposal frees the slot for the next caller.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PdfCenter.Infrastructure.Database.Tools
{
    public class SynchronizationAwaiter
    {
        private readonly SemaphoreSlim _semaphore;
            
        public SynchronizationAwaiter()
        {
            // Starting count and maximum are both 1, so at most one caller holds the slot at a
            // time.
            _semaphore = new SemaphoreSlim(1, 1);
        }
            
        public async Task<SemaphoreReleaseWrapper> AwaitSemaphore(CancellationToken cancellationToken)
        {
            // A cancelled token makes the wait throw, so no wrapper is returned and nothing has to
            // be released.
            await _semaphore.WaitAsync(cancellationToken);
            return new SemaphoreReleaseWrapper(_semaphore);
        }
            
        public async Task<SemaphoreReleaseWrapper> AwaitSemaphore()
        {
            await _semaphore.WaitAsync();
            return new SemaphoreReleaseWrapper(_semaphore);
        }
    }
}
