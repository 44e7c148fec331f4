/*
 * Positions and sizes secondary windows relative to the application's main window. The two getters
 * return a window's left and top edges, reading non-public framework fields when the window is
 * maximized. PositionAndSizeWindow uses them to lay a new window over a maximized main window and
 * copies the main window's size. When the main window is minimized or absent, it falls back to
 * centred placement with capped minimum sizes. PositionStandaloneWindow only chooses the startup
 * location.
 */
using System.Drawing;
using System.Reflection;
using System.Windows;
using Point = System.Drawing.Point;

namespace PdfCenter.UI.Helper
{
    public static class WindowExtensions
    {
        public static double GetWindowLeft(this Window window)
        {
            if (window.WindowState == WindowState.Maximized)
            {
                // Reflection reads the non-public field for maximized windows only; when the
                // running framework has no such field, GetField returns null and Left is returned
                // instead.
                FieldInfo fieldInfo =
                    typeof(Window).GetField("_actualLeft", BindingFlags.Instance | BindingFlags.NonPublic);
                if (fieldInfo != null)
                    return (double) fieldInfo.GetValue(window);
                return window.Left;
            }

            return window.Left;
        }

        public static double GetWindowTop(this Window window)
        {
            if (window.WindowState == WindowState.Maximized)
            {
                FieldInfo fieldInfo =
                    typeof(Window).GetField("_actualTop", BindingFlags.Instance | BindingFlags.NonPublic);
                if (fieldInfo != null)
                    return (double) fieldInfo.GetValue(window);
                return window.Top;
            }

            return window.Top;
        }

        public static void PositionStandaloneWindow(this Window window)
        {
            var state = Application.Current.MainWindow?.WindowState;
            if (state != null)
            {
                switch (state)
                {
                    case WindowState.Normal:
                    case WindowState.Maximized:
                        window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        return;
                }
                // Reached only for a minimized main window; having no main window at all also
                // centres on the screen.
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
        }

        public static void PositionAndSizeWindow(this Window window)
        {
            var state = Application.Current.MainWindow?.WindowState;
            var scale = ScreenExtensions.GetScalingForPoint(new Point(1, 1));
            if (state != null)
            {
                switch (state)
                {
                    case WindowState.Maximized:
                        window.Top = GetWindowTop(Application.Current.MainWindow);
                        window.Left = GetWindowLeft(Application.Current.MainWindow);
                        break;
                    case WindowState.Minimized:
                        // The minimum size is the scaled working area capped at 680 by 1200: with
                        // a 1920 by 1040 working area and scale 1 it is 680 by 1200, and with
                        // scale 2 it is 520 by 960, so the window still fits a small screen.
                        window.MinHeight = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height / scale < 680
                            ? System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height / scale
                            : 680;
                        window.MinWidth = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width / scale < 1200
                            ? System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width / scale
                            : 1200;
                        window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        break;
                    case WindowState.Normal:
                        window.Top = Application.Current.MainWindow?.Top ?? 0;
                        window.Left = Application.Current.MainWindow?.Left ?? 0;
                        break;
                }
                // The size is copied for every main-window state, including minimized, after the
                // position has been set.
                window.Height = Application.Current.MainWindow?.ActualHeight ?? window.ActualHeight;
                window.Width = Application.Current.MainWindow?.ActualWidth ?? window.ActualWidth;
            }
            else
            {
                // Same capped minimum sizes as in the minimized case, used when there is no main
                // window.
                window.MinHeight = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height / scale < 680
                    ? System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height / scale
                    : 680;
                window.MinWidth = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width / scale < 1200
                    ? System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width / scale
                    : 1200;
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
        }
    }
}
