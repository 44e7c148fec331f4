/*
 * Declares the events a save-to-disk queue offers subscribers: a file queued, dequeued, saved or
 * failed, plus a request for and receipt of freestyle-option user input.
 */
using PdfCenter.Domain.Model;
using System;

namespace PdfCenter.Domain.Queue
{
    public interface ISaveFileToDiskQueueEvents
    {
        event EventHandler<DiagnosisFileUpdatedEventArgs> FileDequeuedForSavingToDisk;
        event EventHandler<DiagnosisFileUpdatedEventArgs> FileQueuedForSavingToDisk;
        event EventHandler<FileSavedEventArgs> FileSavedToDisk;
        /// <summary>
        /// Failures carry DequeueOperationFailedEventArgs, a different payload from the one success
        /// handlers get.
        /// </summary>
        event EventHandler<DequeueOperationFailedEventArgs> FileSaveToDiskFailure;
        event EventHandler<BaseFileEventArgs> GotUserInputForSaveToDiskFreestyleOption;
        event EventHandler<DiagnosisFileUpdatedEventArgs> UserInputNeededForSaveToDiskFreestyleOption;
    }
}
