/*
 * Payload-free message; its type alone is the signal to receivers.
 */
namespace PdfCenter.UI.Messages;

public class InstalledPrinterListUpdateMessage
{
    #region implicit constructors

    public InstalledPrinterListUpdateMessage()
    {
    }

    #endregion
}
