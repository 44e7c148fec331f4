using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace PdfCenter.UI.ViewModel
{
    /// <summary>
    /// Displays an info box to the user. Optional ok-button can be handled.
    /// </summary>
    [SuppressMessage("Style", "CA1515:Consider making public types internal", Justification = "Used in XAML binding.")]
    public class ExtendedInfoBoxViewModel : SimpleMessageBoxViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedInfoBoxViewModel" /> class.
        /// </summary>
        /// <param name="messageBoxText">The message box text.</param>
        /// <param name="messageBoxType">Type of the message box.</param>
        /// <param name="okButtonText">The ok button text.</param>
        /// <param name="headline">The headline of the message box.</param>
        [SuppressMessage("Maintainability", "TAC020:Add inline documentation to all public members", Justification = "No documentation needed.")]
        public ExtendedInfoBoxViewModel([Localizable(false)] string messageBoxText, SimpleMessageBoxType messageBoxType, string okButtonText, [Localizable(false)] string headline)
            : base(messageBoxText, messageBoxType, okButtonText)
        {
            // The headline is stored as given; the base class only receives the text, the type and
            // the button label, so a null headline passes through unchanged.
            Headline = headline;
        }

        /// <summary>
        /// Gets the headline of the message box.
        /// </summary>
        [SuppressMessage("Style", "CA1721: Property names should not match get methods", Justification = "This is about a HEADLINE of a message box, not about properties returning lists.")]
        public string Headline { get; }
    }
}
