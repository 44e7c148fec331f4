/*
 * Hosts the user settings panel and keeps selection changes inside it from spreading further up
 * the tree.
 */
using System.Windows.Controls;

namespace PdfCenter.UI.View.Settings;

/// <summary>
/// Interaction logic for UserSettingsView.xaml
/// </summary>
public partial class UserSettingsView
{
    public UserSettingsView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// SelectionChanged is a bubbling routed event, so marking it handled stops enclosing selectors
    /// from reacting to a nested control's selection.
    /// </summary>
    private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        e.Handled = true;
    }
}
