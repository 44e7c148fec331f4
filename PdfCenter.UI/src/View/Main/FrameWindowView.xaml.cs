/*
 * The main window: shows the tabs of FrameWindowViewModel, answers the show/minimize messages and
 * lets the settings tab ask about unsaved changes before the window is minimised.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using PdfCenter.UI.Enums;
using PdfCenter.UI.Messages;
using PdfCenter.UI.ViewModel;

namespace PdfCenter.UI.View.Main;

public partial class FrameWindowView
{
    private bool _minimizeRequested;
    private WindowState _lastState = WindowState.Normal;

    public FrameWindowView()
    {
        InitializeComponent();
        Messenger.Default.Register<ShowWindowMessage>(this, _ => ShowAndActivate());
        Messenger.Default.Register<MinimizeWindowMessage>(this, _ =>
        {
            _minimizeRequested = true;
            WindowState = WindowState.Minimized;
        });
    }

    private FrameWindowViewModel ViewModel => DataContext as FrameWindowViewModel;

    public void ShowAndActivate()
    {
        Show();
        if (WindowState == WindowState.Minimized)
        {
            WindowState = _lastState;
        }

        Activate();
    }

    private void OnLoaded(object sender, RoutedEventArgs e) => ViewModel?.FrameWindowLoaded();

    /// <summary>
    /// A minimise by the user is undone and handed to the settings tab as UserSettingsStateDirtyMessage;
    /// the tab asks about unsaved changes and answers with MinimizeWindowMessage.
    /// </summary>
    private void OnStateChanged(object sender, System.EventArgs e)
    {
        if (WindowState != WindowState.Minimized)
        {
            _lastState = WindowState;
            return;
        }

        if (_minimizeRequested || ViewModel == null)
        {
            _minimizeRequested = false;
            return;
        }

        WindowState = _lastState;
        Messenger.Default.Send(new UserSettingsStateDirtyMessage(true, (WindowTab)ViewModel.SelectedTabIndex));
    }

    /// <summary>
    /// Only the tab control's own selection counts; nested lists and combo boxes bubble here too.
    /// </summary>
    private void OnTabSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (ReferenceEquals(e.OriginalSource, sender))
        {
            ViewModel?.SelectedTabChangedCommand.Execute(null);
        }
    }
}
