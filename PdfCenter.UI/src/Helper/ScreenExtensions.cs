/*
 * Finds the monitor nearest a screen point through user32, reads its effective DPI through shcore,
 * and turns that into a scale factor against 96 dpi.
 */
using System;
using System.Runtime.InteropServices;

namespace PdfCenter.UI.Helper
{
    /// <summary>
    /// DPI scale of the monitor that holds a point (1.0 = 96 dpi); 1.0 where the system cannot tell.
    /// </summary>
    public static class ScreenExtensions
    {
        /// <summary>
        /// Makes MonitorFromPoint return the nearest monitor rather than none when the point lies
        /// outside every screen.
        /// </summary>
        private const uint MonitorDefaultToNearest = 2;
        private const int MdtEffectiveDpi = 0;

        public static double GetScalingForPoint(System.Drawing.Point point)
        {
            try
            {
                var monitor = MonitorFromPoint(new NativePoint { X = point.X, Y = point.Y }, MonitorDefaultToNearest);
                // A nonzero result or a zero DPI gives 1.0. For example, 144 dpi gives 144 / 96 =
                // 1.5.
                return GetDpiForMonitor(monitor, MdtEffectiveDpi, out var dpiX, out _) == 0 && dpiX > 0 ? dpiX / 96.0 : 1.0;
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                // Thrown when the DLL or its export cannot be loaded, so the scale stays neutral.
                return 1.0;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct NativePoint
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromPoint(NativePoint pt, uint flags);

        [DllImport("shcore.dll")]
        private static extern int GetDpiForMonitor(IntPtr monitor, int dpiType, out uint dpiX, out uint dpiY);
    }
}
