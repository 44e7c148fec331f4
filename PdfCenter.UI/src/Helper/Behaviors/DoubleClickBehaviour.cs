/*
 * Binds mouse double-clicks to actions in two ways. An attached property holds a command; when it
 * is set on a ListBox, a handler is hooked that runs the current command with the mouse event
 * arguments and marks the event handled. A separate behavior for text boxes selects the whole
 * text, copies it to the clipboard and passes it to Explorer.
 */
using Common.Logging;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace PdfCenter.UI.Helper.Behaviors
{
    public static class DoubleClickBehaviour
    {
        private static readonly DependencyProperty PreviewMouseDoubleClickCommandProperty = DependencyProperty.RegisterAttached(
            "PreviewMouseDoubleClickCommand", typeof(ICommand), typeof(DoubleClickBehaviour),
            new PropertyMetadata(PreviewMouseDoubleClickCommandPropertyChangedCallBack));

        private static void PreviewMouseDoubleClickCommandPropertyChangedCallBack(DependencyObject inDependencyObject,
            DependencyPropertyChangedEventArgs inEventArgs)
        {
            UIElement uiElement = inDependencyObject as UIElement;
            if (uiElement == null)
            {
                return;
            }

            // Other elements store the property value but get no handler, so setting it on them
            // has no effect. The handler is removed before it is added, so a list box keeps one
            // handler however often the command changes.
            if (uiElement is ListBox listBox)
            {
                listBox.MouseDoubleClick -= ListBoxMouseDoubleClick;
                listBox.MouseDoubleClick += ListBoxMouseDoubleClick;
            }
        }

        private static void ListBoxMouseDoubleClick(object sender, MouseButtonEventArgs args)
        {
            // The call binds to the private UIElement overload and reads the value at click time,
            // so a command changed later is the one executed; with no command the click is left
            // unhandled.
            ICommand command = GetPreviewMouseDoubleClickCommand((UIElement)sender);
            if (command == null)
            {
                return;
            }

            command.Execute(args);
            // Handled stops the double-click from routing further up the tree.
            args.Handled = true;
        }

        public static ICommand GetPreviewMouseDoubleClickCommand(DependencyObject target)
        {
            return (ICommand)target.GetValue(PreviewMouseDoubleClickCommandProperty);
        }


        public static void SetPreviewMouseDoubleClickCommand(this UIElement inUIElement, ICommand inCommand)
        {
            inUIElement.SetValue(PreviewMouseDoubleClickCommandProperty, inCommand);
        }

        private static ICommand GetPreviewMouseDoubleClickCommand(UIElement inUIElement)
        {
            return (ICommand)inUIElement.GetValue(PreviewMouseDoubleClickCommandProperty);
        }
    }

    internal class DoubleClickBehaviorForTextBox : Behavior<TextBox>
    {
        protected override void OnAttached()
        {
            AssociatedObject.MouseDoubleClick += AssociatedObjectMouseDoubleClick;
            base.OnAttached();
        }
        protected override void OnDetaching()
        {
            AssociatedObject.MouseDoubleClick -= AssociatedObjectMouseDoubleClick;
            base.OnDetaching();
        }

        private void AssociatedObjectMouseDoubleClick(object sender, RoutedEventArgs routedEventArgs)
        {
            try
            {
                AssociatedObject.SelectAll();
                Clipboard.SetText(AssociatedObject.Text);
                // Nested so that an Explorer failure is logged while the selection and clipboard
                // copy stay; a clipboard failure skips the Explorer start.
                try
                {
                    Process.Start("explorer.exe", AssociatedObject.Text);
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
