/*
 * Declares the events an upload queue offers subscribers: a file queued, dequeued, uploaded or
 * failed, and fallback values being set.
 */
using PdfCenter.Domain.Model;
using System;

namespace PdfCenter.Domain.Queue
{
    public interface IUploadQueueEvents
    {
        event EventHandler<DiagnosisFileUpdatedEventArgs> FileDequeuedForUploading;
        event EventHandler<DiagnosisFileUpdatedEventArgs> FileQueuedForUploading;
        event EventHandler<DiagnosisFileUpdatedEventArgs> FileUploaded;
        /// <summary>
        /// Failures use UploadFailedEventArgs, so handlers get a different payload than the other
        /// events.
        /// </summary>
        event EventHandler<UploadFailedEventArgs> FileUploadFailure;
        event EventHandler<BaseFileEventArgs> UploadFallbackValuesSet;
    }
}
