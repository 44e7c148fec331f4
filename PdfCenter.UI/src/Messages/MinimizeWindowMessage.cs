/*
 * Empty marker message; receivers react only to its type.
 */
namespace PdfCenter.UI.Messages;

public class MinimizeWindowMessage
{
    #region implicit constructors

    public MinimizeWindowMessage()
    {
    }

    #endregion
}
