/*
 * Exposes one event carrying the standard FileSystemEventArgs for detected documents.
 */
using System;
using System.IO;

namespace PdfCenter.Domain.FileSystem;

public interface INewDocumentDetected
{
    event EventHandler<FileSystemEventArgs> NewDocumentDetectedEvent;
}
