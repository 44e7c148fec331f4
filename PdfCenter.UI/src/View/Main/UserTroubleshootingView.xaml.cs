namespace PdfCenter.UI.View.Main;

/// <summary>
/// Troubleshooting tab ((Extended)UserTroubleshootingViewModel); contact support only with the ticket app.
/// </summary>
public partial class UserTroubleshootingView
{
    public UserTroubleshootingView()
    {
        InitializeComponent();
    }
}
