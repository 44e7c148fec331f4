namespace PdfCenter.UI.Enums
{
    /// <summary>
    /// Help documents offered on the help tab; each opens Help\&lt;name&gt;.pdf beside the program.
    /// </summary>
    public enum HelpDocumentCategory
    {
        UserManual,
        QuickGuide,
        ReleaseNotes
    }
}
