/*
 * Parameterless message whose type alone carries its meaning.
 */
namespace PdfCenter.UI.Messages;

public class ShowWindowMessage
{
    #region implicit constructors

    public ShowWindowMessage()
    {
    }

    #endregion
}
