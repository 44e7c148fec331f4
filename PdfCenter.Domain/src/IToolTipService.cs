/*
 * Declares balloon tip calls: show one from fields or from a message file, hide one by the hideId
 * also passed when showing it, or show one with an action command or with an
 * IContactSupportService button.
 */
namespace PdfCenter.Domain;

public interface IToolTipService
{
    void HideBalloonTip(string hideId);
    void ShowBalloonTip(string title, string message, string timeout, string type, string hideId);
    void ShowBalloonTip(string messageFilePath);
    void ShowBalloonTipWithActionButton(string title, string message, string type, string hideId, bool closeButtonVisible, string actionButtonLabel, string actionButtonCommand);
    void ShowBalloonTipWithSupportButton(string title, string message, string type, string hideId, string actionButtonLabel, IContactSupportService contactSupportService);
}
