/*
 * Adds a settable Color string to the base message box view model.
 */
namespace PdfCenter.UI.ViewModel
{
    public class CustomMessageBoxViewModel : BaseMessageBoxViewModel
    {
        #region Properties

        public string Color { get; set; }
        #endregion Properties
    }
}
