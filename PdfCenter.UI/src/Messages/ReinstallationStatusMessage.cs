/*
 * Payload-free message; the troubleshooting view model clears its busy flag on receipt.
 */
namespace PdfCenter.UI.Messages;

public class ReinstallationStatusMessage
{
    #region implicit constructors

    public ReinstallationStatusMessage()
    {
    }

    #endregion
}
