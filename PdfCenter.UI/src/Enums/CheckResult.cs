namespace PdfCenter.UI.Enums
{
    /// <summary>
    /// Outcome of the check whether a received document is sent to the paper printer.
    /// </summary>
    public enum CheckResult
    {
        PrintingNotSelected,
        NoPaperPrinterSet,
        DateCheckPassed,
        DateCheckFailed,
        DateCheckImpossible
    }
}
