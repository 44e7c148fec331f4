/*
 * Adds a settable image source string and color string to the custom option prompt view model.
 */
namespace PdfCenter.UI.ViewModel
{
    public class StandaloneCustomOptionPromptViewModel : CustomOptionPromptViewModel
    {
        #region Properties

        public string ImageSource { get; set; }

        public string Color { get; set; }

        #endregion Properties
    }
} // namespace PdfCenter.UI.ViewModel
