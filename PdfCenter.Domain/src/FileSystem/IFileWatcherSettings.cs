/*
 * Exposes a file name filter, the folders to scan and a storage path.
 */
using System.Collections.Generic;

namespace PdfCenter.Domain.FileSystem;

public interface IFileWatcherSettings
{
  string FileNameFilter { get; }
  List<string> FolderListToScan { get; }
  string InternalStorageForCopiedFiles { get; }
}
