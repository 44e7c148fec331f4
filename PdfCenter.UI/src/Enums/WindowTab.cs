namespace PdfCenter.UI.Enums
{
    /// <summary>
    /// Tabs of the main window; the value is the tab index (0 tools, 1 settings, 2 help, 3 troubleshooting).
    /// </summary>
    public enum WindowTab
    {
        SettingsTab = 1,
        TroubleshootingTab = 3
    }
}
