/*
 * Gives back one semaphore slot when disposed, so a using block returns it even when an exception
 * is thrown; later Dispose calls do nothing, so the slot is never released twice.
 */
using System;
using System.Threading;

namespace PdfCenter.Infrastructure.Database.Tools
{
    public sealed class SemaphoreReleaseWrapper : IDisposable
    {
        private readonly SemaphoreSlim _semaphore;
        private bool _isDisposed;

        public SemaphoreReleaseWrapper(SemaphoreSlim semaphore)
        {
            _semaphore = semaphore;
        }

        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            _semaphore.Release();
            _isDisposed = true;
        }
    }
}
