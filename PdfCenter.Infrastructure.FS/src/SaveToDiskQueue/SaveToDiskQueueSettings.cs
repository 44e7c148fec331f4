/*
 * Holds the separator string that SaveToDiskQueue passes to the target file name helper when it
 * builds names.
 */
using PdfCenter.Domain.FileSystem;

namespace PdfCenter.Infrastructure.FS.SaveToDiskQueue
{
    public class SaveToDiskQueueSettings : ISaveToDiskQueueSettings
    {
        public SaveToDiskQueueSettings(string separator)
        {
            Separator = separator;
        }

        public string Separator { get; }
    }
}
