using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using ActiproSoftware.Windows.Controls.Ribbon;

namespace BoardUtilities
{
    /// <summary>
    /// The Aero glass (DWM) frame of the windows on Windows Vista.
    /// </summary>
    public static class GlassHelper
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct Margins
        {
            public int Left;
            public int Right;
            public int Top;
            public int Bottom;
        }

        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_NOZORDER = 0x0004;
        private const uint SWP_FRAMECHANGED = 0x0020;

        [DllImport("dwmapi.dll")]
        private static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, ref Margins margins);

        [DllImport("dwmapi.dll")]
        private static extern int DwmIsCompositionEnabled(out bool enabled);

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

        /// <summary>
        /// Extends the glass frame into the window's client area by the given margins (zero margins: glass on the frame only).
        /// Nothing is done when desktop composition is off.
        /// </summary>
        public static void ExtendGlassFrame(Window window, Thickness margin)
        {
            bool enabled;
            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            if (hwnd == IntPtr.Zero || DwmIsCompositionEnabled(out enabled) != 0 || !enabled)
                return;

            Margins margins = new Margins { Left = (int)margin.Left, Right = (int)margin.Right, Top = (int)margin.Top, Bottom = (int)margin.Bottom };
            DwmExtendFrameIntoClientArea(hwnd, ref margins);
        }

        /// <summary>
        /// Makes the system redraw the frame of a ribbon window after its glass has changed.
        /// </summary>
        public static void FixRibbonWindow(RibbonWindow window)
        {
            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            if (hwnd != IntPtr.Zero)
                SetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOZORDER | SWP_FRAMECHANGED);
        }
    }
}
