namespace PdfCenter.UI.View.Main;

/// <summary>
/// Help tab (UserHelpViewModel): one button per HelpDocumentCategory.
/// </summary>
public partial class UserHelpView
{
    public UserHelpView()
    {
        InitializeComponent();
    }
}
