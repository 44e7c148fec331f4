namespace PdfCenter.UI.Helper
{
    /// <summary>
    /// Watches the replies of the printer reinstallation service.
    /// </summary>
    public interface INovaPrinterReinstallationMessageHandler
    {
        void SetupFileWatcher();
    }
}
