namespace PdfCenter.UI.ViewModel
{
    /// <summary>
    /// Troubleshooting tab without the ticket application (no contact-support command).
    /// </summary>
    public class UserTroubleshootingViewModel : BaseUserTroubleshootingViewModel
    {
    }
}
