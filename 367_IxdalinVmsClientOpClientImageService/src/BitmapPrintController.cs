using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;

namespace Ixdalin.Vms.Client.OpClient.ImageService
{
    /// <summary>
    /// Prints a document's pages onto bitmaps of the given size and resolution instead of a printer; with a file name the
    /// first page is saved to that file in the given format (without one the pages are only drawn, e.g. to measure them).
    /// </summary>
    public sealed class BitmapPrintController : PrintController, IDisposable
    {
        private readonly string fileName;
        private readonly ImageFormat format;
        private readonly int width;
        private readonly int height;
        private readonly float dpiX;
        private readonly float dpiY;
        private Bitmap page;
        private Graphics graphics;

        public BitmapPrintController(string fileName, ImageFormat format, int width, int height, float dpiX, float dpiY)
        {
            this.fileName = fileName;
            this.format = format;
            this.width = width;
            this.height = height;
            this.dpiX = dpiX;
            this.dpiY = dpiY;
        }

        /// <summary>The number of pages printed so far.</summary>
        public int PageCount { get; private set; }

        public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
        {
            ReleasePage();
            page = new Bitmap(width, height);
            page.SetResolution(dpiX, dpiY);
            graphics = Graphics.FromImage(page);
            graphics.Clear(Color.White);
            return graphics;
        }

        public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
        {
            PageCount++;
            if (PageCount == 1 && !string.IsNullOrEmpty(fileName))
            {
                graphics.Flush();
                page.Save(fileName, format ?? ImageFormat.Jpeg);
            }
            ReleasePage();
        }

        public override void OnEndPrint(PrintDocument document, PrintEventArgs e)
        {
            ReleasePage();
        }

        public void Dispose()
        {
            ReleasePage();
        }

        private void ReleasePage()
        {
            graphics?.Dispose();
            graphics = null;
            page?.Dispose();
            page = null;
        }
    }
}
