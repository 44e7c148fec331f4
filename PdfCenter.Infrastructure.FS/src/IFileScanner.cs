/*
 * Contract for asynchronously listing file paths in a set of watched folders that match a file
 * name filter.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PdfCenter.Infrastructure.FS
{
    public interface IFileScanner
    {
        Task<List<string>> GetAllFilesFromWatchingFolders(IEnumerable<string> folderListToScan, string fileNameFilter);
    }
}
