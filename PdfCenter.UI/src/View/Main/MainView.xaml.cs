namespace PdfCenter.UI.View.Main;

/// <summary>
/// Tools tab (MainViewModel): documents, collections, transfer queue and upload.
/// </summary>
public partial class MainView
{
    public MainView()
    {
        InitializeComponent();
    }
}
