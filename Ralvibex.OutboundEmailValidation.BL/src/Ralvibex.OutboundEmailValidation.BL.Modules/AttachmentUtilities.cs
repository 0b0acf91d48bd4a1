/*
 * Converts an Icon into a WPF ImageSource or a Base64 string, and turns a byte count into a short
 * size string that uses 1024-based unit suffixes. The two icon conversions are extension methods,
 * so callers write icon.ToImageSource() or icon.ToBase64Image().
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    public static class AttachmentUtilities
    {
        #region Convert Icon to Bitmap
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject([In] IntPtr hObject);
        /// <summary>
        /// Copies the icon into a GDI bitmap handle and builds a WPF BitmapSource from that handle.
        /// The handle from GetHbitmap belongs to the caller and is not freed when the managed
        /// Bitmap is disposed. The finally block frees it with DeleteObject, even when creating the
        /// BitmapSource throws.
        /// </summary>
        public static ImageSource ToImageSource(this Icon icon)
        {
            IntPtr hBitmap;
            using (Bitmap bitmap = icon.ToBitmap())
            {
                hBitmap = bitmap.GetHbitmap();
            }

            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(
                    hBitmap,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        public static string ToBase64Image(this Icon icon)
        {
            byte[] bytes;
            using (var ms = new MemoryStream())
            {
                icon.Save(ms);
                bytes = ms.ToArray();
            }
            return Convert.ToBase64String(bytes);
        }
        #endregion
        #region Convert bytes to KB MB GB
        public static string BytesToString(long byteCount)
        {
            string[] suffix = { "B", "KB", "MB", "GB", "TB", "PB", "EB" }; //Longs run out around EB
            if (byteCount == 0)
                return "0" + suffix[0];
            long bytes = Math.Abs(byteCount);
            // Example: 1536 bytes gives a base-1024 log of about 1.06, so place is 1 and 1536 /
            // 1024 = 1.5, which returns "1.5KB". A negative count keeps its sign through
            // Math.Sign.
            int place = Convert.ToInt32(Math.Floor(Math.Log(bytes, 1024)));
            double num = Math.Round(bytes / Math.Pow(1024, place), 1);
            return (Math.Sign(byteCount) * num).ToString() + suffix[place];
        }
        #endregion
    }
}
