/*
 * Exposes one read-only separator string for save-to-disk queue code.
 */
namespace PdfCenter.Domain.FileSystem;

public interface ISaveToDiskQueueSettings
{
  string Separator { get; }
}
