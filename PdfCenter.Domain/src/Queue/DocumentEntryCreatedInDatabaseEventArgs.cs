using PdfCenter.Domain.Model;

// ReSharper disable once CheckNamespace
namespace PdfCenter.Domain.Queue;

public class DocumentEntryCreatedInDatabaseEventArgs : BaseFileEventArgs
{
    public DocumentEntryCreatedInDatabaseEventArgs(BaseFileModel baseFileModel, bool? overwritePrintSetting)
        : base(baseFileModel)
    {
        this.OverwritePrintSetting = overwritePrintSetting;
    }

    /// <summary>
    /// Gets a value indicating whether Overwrite Print setting is given.
    /// </summary>
    public bool? OverwritePrintSetting { get; }
}
