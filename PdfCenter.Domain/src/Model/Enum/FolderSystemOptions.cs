/*
 * Four folder system choices; OptionDateFIN is 0 and the default.
 */
namespace PdfCenter.Domain.Model.Enum;

public enum FolderSystemOptions
{
  OptionDateFIN,
  OptionFINDate,
  OptionFIN,
  OptionNoStructure
}
