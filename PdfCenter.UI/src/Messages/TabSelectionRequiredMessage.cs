/*
 * Message naming a window tab for a receiver to select; the tab is fixed at construction.
 */
using PdfCenter.UI.Enums;

namespace PdfCenter.UI.Messages;

public class TabSelectionRequiredMessage
{
    #region explicit constructors

    public TabSelectionRequiredMessage(WindowTab tab)
    {
        Tab = tab;
    }

    #endregion

    #region properties

    public WindowTab Tab { get; }

    #endregion
}
