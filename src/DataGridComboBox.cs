using System;
using System.Data;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;

namespace BankDocFirm
{
    /// <summary>
    /// Used to capture screen images and to invert colors in them
    /// </summary>
    public sealed class ScreenImage
    {
        /// <summary>
        /// Raster operation that copies source pixels unchanged.
        /// </summary>
        private static int SRCCOPY = 0x00CC0020; // BitBlt dwRop parameter
        /// <summary>
        /// Raster operation that copies the inverted source pixels.
        /// </summary>
        private static int NOTSRCCOPY = 0x330008; // BitBlt dwRop parameter

        [DllImport("gdi32.dll")]
        private static extern bool BitBlt(IntPtr handlerToDestinationDeviceContext, int x, int y, int nWidth, int nHeight,
            IntPtr handlerToSourceDeviceContext, int xSrc, int ySrc, int opCode);

        [DllImport("user32.dll")]
        private static extern IntPtr GetWindowDC(IntPtr windowHandle);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr windowHandle, IntPtr dc);

        /// <summary>
        /// Returns the screen image for a specific window (given the window handler), a location in that window (e.g. upper-left corner) and
        /// the size of the image (width and height)
        /// </summary>
        /// <param name="windowHandle">window handle</param>
        /// <param name="location">window's location in the form of a region's (e.g. window) point (x,y)</param>
        /// <param name="size">size of the image</param>
        /// <returns>captured image of the screen</returns>
        public static Image GetScreenshot(IntPtr windowHandle, Point location, Size size)
        {
            // create an empty bitmap to be populated with the screenshot
            Image screenImage = new Bitmap(size.Width, size.Height);
            
            using (Graphics image = Graphics.FromImage(screenImage))
            {
                // get handler to destination device context
                IntPtr handlerToDestinationDeviceContext    = image.GetHdc(); // destination handler
                // GetWindowDC covers the whole window, title bar and borders included, so location
                // is measured from the window's outer top-left corner and not from its client
                // area.
                IntPtr handlerToSourceDeviceContext         = GetWindowDC(windowHandle); // source handler (the window that is the source of the screenshot)
                // Copies a region of size starting at location in the window to the bitmap's own
                // origin, so the bitmap and the copied area always match in size.
                BitBlt(handlerToDestinationDeviceContext, 0, 0, size.Width, size.Height, handlerToSourceDeviceContext, location.X, location.Y, SRCCOPY);
                // The window DC is released with the same window handle that obtained it.
                ReleaseDC(windowHandle, handlerToSourceDeviceContext); // release DCs
                // The HDC must be handed back before the Graphics is disposed or the bitmap is
                // used; while it is held, GDI+ cannot draw on the bitmap.
                image.ReleaseHdc(handlerToDestinationDeviceContext);   // release DCs
            }

            // The caller owns the returned image and should dispose it.
            return screenImage; 
        }

        /// <summary>
        /// Same as GetScreenshot but the colors of the screenshot are inverted (e.g. white with black)
        /// </summary>
        /// <param name="windowHandle">window handle</param>
        /// <param name="location">window's location in the form of a region's (e.g. window) point (x,y)</param>
        /// <param name="size">size of the image</param>
        /// <returns>inverted colors and captured image of the screen</returns>
        public static Image GetInvertedScreenshot(IntPtr windowHandle, Point location, Size size)
        {
            // create an empty bitmap to be populated with the screenshot
            Image screenImage = new Bitmap(size.Width, size.Height);

            using (Graphics image = Graphics.FromImage(screenImage))
            {
                // get handler to destination device context
                IntPtr handlerToDestinationDeviceContext = image.GetHdc(); // destination handler
                IntPtr handlerToSourceDeviceContext = GetWindowDC(windowHandle); // source handler (the window that is the source of the screenshot)
                // NOTSRCCOPY stores the bitwise NOT of each source pixel, so white 0xFFFFFF
                // becomes black 0x000000.
                BitBlt(handlerToDestinationDeviceContext, 0, 0, size.Width, size.Height, handlerToSourceDeviceContext, location.X, location.Y, NOTSRCCOPY);
                ReleaseDC(windowHandle, handlerToSourceDeviceContext); // release DCs
                image.ReleaseHdc(handlerToDestinationDeviceContext);   // release DCs
            }

            return screenImage;
        }

    }

    /// <summary>
    /// The Grid's combo box
    /// </summary>
    public class DataGridComboBox : ComboBox
    {
        /// <summary>
        /// Is the combo box in edit or navigate mode?
        /// </summary>
        public bool isInEditOrNavigateMode = true;
        
        /// <summary>
        /// Class constructor 
        /// </summary>
        public DataGridComboBox()
        {
        }

        /// <summary>
        /// Class constructor 
        /// </summary>
        /// <param name="DataSource">Data table to be shown on the Grid</param>
        /// <param name="DisplayMember">Member to be shown</param>
        /// <param name="ValueMember">Value of the said member</param>
        public DataGridComboBox(DataTable DataSource, string DisplayMember, string ValueMember)
        {
            this.DataSource = DataSource;
            this.DisplayMember = DisplayMember;
            this.ValueMember = ValueMember;
        }

    }
}
