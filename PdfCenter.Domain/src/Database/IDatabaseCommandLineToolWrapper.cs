/*
 * Declares one parameterless operation that returns a bool outcome to its caller.
 */
namespace PdfCenter.Domain.Database;

public interface IDatabaseCommandLineToolWrapper
{
  bool TryToFixDatabase();
}
