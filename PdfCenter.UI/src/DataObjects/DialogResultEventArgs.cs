/*
 * Event arguments carrying whether a dialog ended with a positive result.
 */
namespace PdfCenter.UI.DataObjects
{
    public class DialogResultEventArgs : EventArgs
    {
        public DialogResultEventArgs(bool ok)
        {
            Ok = ok;
        }

        public bool Ok { get; set; }
    }
}
