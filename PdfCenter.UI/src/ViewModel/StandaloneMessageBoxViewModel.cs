/*
 * Adds a settable button label to the base message box view model.
 */
namespace PdfCenter.UI.ViewModel
{
    /// <inheritdoc />
    public class StandaloneMessageBoxViewModel : BaseMessageBoxViewModel
    {
        #region Properties

        public string ButtonLabel { get; set; }

        #endregion Properties
    }
} // namespace PdfCenter.UI.ViewModel
