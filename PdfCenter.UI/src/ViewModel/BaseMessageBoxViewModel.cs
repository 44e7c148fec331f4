/*
 * Carries a message box's image source and message text as plain properties.
 */
namespace PdfCenter.UI.ViewModel
{
    public class BaseMessageBoxViewModel : Base.Notifier
    {
        public string ImageSource { get; set; }
        public string Message { get; set; }
    }
}
