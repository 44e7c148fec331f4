namespace PdfCenter.UI.ViewModel
{
    /// <summary>
    /// Typen für die einfache Meldungsbox.
    /// </summary>
    /// <remarks>
    /// Bauen Sie hier die MessageBox durch weitere Typen aus. Achten Sie auf die Farben für die Hintergründe der Buttons
    /// und Meldungsboxen - diese kommen aus dem Xaml. Da wird immer anhand des Typs der FarbHintergrund eingestellt.
    /// </remarks>
    public enum SimpleMessageBoxType
    {
        /// <summary>
        /// Variante für OK Meldungen, z.B. Speicherung erfolgreich.
        /// </summary>
        Success,

        /// <summary>
        /// Normale Information.
        /// </summary>
        Info,

        /// <summary>
        /// Frage.
        /// </summary>
        Question,

        /// <summary>
        /// Warnung.
        /// </summary>
        Warning,

        /// <summary>
        /// Fehlermeldung.
        /// </summary>
        Error,
    }
}
