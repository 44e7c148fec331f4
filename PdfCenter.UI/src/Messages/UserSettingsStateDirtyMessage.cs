/*
 * Message reporting unsaved user-settings changes, carrying a target window tab and a flag saying
 * whether a minimize message is needed; both values are set once in the constructor.
 */
using PdfCenter.UI.Enums;

namespace PdfCenter.UI.Messages;

public class UserSettingsStateDirtyMessage
{
    #region explicit constructors

    public UserSettingsStateDirtyMessage(bool needMinimizeMessage, WindowTab targetWindowTab)
    {
        NeedMinimizeMessage = needMinimizeMessage;
        TargetWindowTab = targetWindowTab;
    }

    #endregion

    #region properties

    public bool NeedMinimizeMessage { get; }
    public WindowTab TargetWindowTab { get; }

    #endregion
}
