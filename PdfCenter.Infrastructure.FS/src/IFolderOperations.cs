/*
 * Declares file-system helper types: enums choosing copy or move and overwrite or not, and an
 * interface for checking, creating and listing directories and for recognizing disk-full errors.
 */
using System;
using System.Collections.Generic;
using System.IO;

using SystemInterface;
using SystemInterface.IO;

using PdfCenter.Domain;


namespace PdfCenter.Infrastructure.FS
{
    /// <summary>
    /// Enum which represents if a file should be copied or moved
    /// </summary>
    public enum TransferMode
    {
        Copy,
        Move
    };

    public enum OverwriteMode
    {
        DoNotOverwrite,
        Overwrite
    };
    public interface IFolderOperations
    {
        bool CheckDirectoryPath(string path, int timeout);
        OperationResultProxy<bool> CreateNonExistingDirectories(Dictionary<string, string> fileSystemEnvironmentSetup, int fileOperationTimeout);
        OperationResultProxy<bool> CreateNonExistingDirectory(string name, string path, int timeout);
        /// <summary>
        /// searchOption selects top-level-only or recursive listing.
        /// </summary>
        DirectoryInfo[] GetDirectories(string basePath, string subFolder, SearchOption searchOption);
        /// <summary>
        /// Takes an exception already raised, so it is asked after an operation has failed.
        /// </summary>
        bool IsDiskFull(Exception exception);
    }
}
