/*
 * Immutable pair of nullable print and save flags; each one can be true, false or null.
 */
namespace PdfCenter.Domain.Model;

public class OutputInstructions
{
  public OutputInstructions(bool? printOverwrite, bool? saveOverwrite)
  {
    this.PrintOverwrite = printOverwrite;
    this.SaveOverwrite = saveOverwrite;
  }

  public bool? PrintOverwrite { get; }
  public bool? SaveOverwrite { get; }
}
