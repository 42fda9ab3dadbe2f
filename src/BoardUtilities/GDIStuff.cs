/*
 * Declares the gdi32 calls for copying screen pixels into a bitmap. A compatible memory DC and
 * bitmap are created, and the bitmap is selected into that DC. BitBlt then copies the pixels in,
 * and DeleteDC and DeleteObject free both handles.
 */
using System;
using System.Runtime.InteropServices;

namespace BoardUtilities
{
    /// <summary>
    /// The gdi32 calls that copy the screen into a bitmap.
    /// </summary>
    public static class GDIStuff
    {
        /// <summary>
        /// Raster operation for BitBlt that copies source pixels unchanged.
        /// </summary>
        public const int SRCCOPY = 0x00CC0020;

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int width, int height);

        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr handle);

        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int width, int height, IntPtr hdcSource, int xSource, int ySource, int rasterOp);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr handle);
    }
}
