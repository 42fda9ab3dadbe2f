/*
 * Declares the user32 calls that reach the screen. GetDesktopWindow and GetDC give a device
 * context to copy from, and GetSystemMetrics reports sizes. Each DC taken with GetDC goes back
 * through ReleaseDC.
 */
using System;
using System.Runtime.InteropServices;

namespace BoardUtilities
{
    /// <summary>
    /// The user32 calls that reach the screen.
    /// </summary>
    public static class Win32Stuff
    {
        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int GetSystemMetrics(int index);

        [DllImport("user32.dll")]
        public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDC);
    }
}
