/*
 * Declares a contract for files in watched folders: GetAllFilesFromWatchingFolders yields path
 * strings that EnqueueNewFiles takes together with the known BaseFileModels, ForceEnqueue takes a
 * ready model, and both events deliver an IncomingDocumentModel through FileCopiedEventArgs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PdfCenter.Domain.Model;

namespace PdfCenter.Domain.FileSystem;

public interface IFileRepository
{
    event EventHandler<FileCopiedEventArgs> FileCopiedEvent;

    event EventHandler<FileCopiedEventArgs> FileSizeErrorEvent;

    OperationResultProxy<bool> CreateNonExistingDirectory(string directoryDescription, string path, int fileOperationTimeout);

    Task EnqueueNewFiles(List<string> allFilesFromFileSystem, List<BaseFileModel> knownFiles);

    void ForceEnqueue(IncomingDocumentModel model);
    
    Task<List<string>> GetAllFilesFromWatchingFolders();

    void RunFileWatcherDequeueOperation();
}
