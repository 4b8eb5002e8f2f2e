/*
 * Saves an image and its info items to a JPEG or BMP file by rendering them through a
 * PrintDocument into a BitmapPrintController. SaveImage gets the path from the provider and builds
 * a FileSaveInfo. SaveImageToFile checks the printers, hooks up the event handlers and stores the
 * inputs in static fields that the handlers read. It then prints twice. The first pass has no file
 * and sums the drawn height page by page. The second pass writes the file using that height.
 * BeginPrint resets the paging state before each pass.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;

using Ixdalin.Vms.Client.OpClient.ImageService;
using Ixdalin.Vms.Client.OpClient.InfoService;
using Ixdalin.Vms.Client.OpClient.SaveService;
using Ixdalin.Vms.Client.OpClient.SaveService.Properties;

using log4net;

using GuiHost = Ixdalin.HostApplication.GuiHost;

namespace Ixdalin.Vms.Application
{
    public class ImageSaver
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ImageSaver));
        private const string FileExtensionBmp = ".bmp";
        /// <summary>
        /// Picks the format from the extension. ".bmp" in any letter case gives Bmp, so "shot.BMP"
        /// is saved as a bitmap. Any other extension, or an empty path, gives Jpeg.
        /// </summary>
        private struct FileSaveInfo
        {
            public FileSaveInfo(string filename)
            {
                Filename = filename;
                Format = ImageFormat.Jpeg;

                string extension = !string.IsNullOrEmpty(filename) ? Path.GetExtension(filename).ToLower() : string.Empty;

                if (extension == FileExtensionBmp)
                {
                    Format = ImageFormat.Bmp;
                }
            }

            public string Filename { get; }
            public ImageFormat Format { get; }
        }

        /// <summary>
        /// These statics carry the inputs from SaveImageToFile into the print event handlers, which
        /// only receive the sender and event args.
        /// </summary>
        private static Image printImage = null;
        private static IList<CameoInfoItem> printInfoItems = null;
        private static bool printPartialPictureInfo = false;
        /// <summary>
        /// infoItemOffset is the index of the next info item to draw, and fullImageHeight is the
        /// sum of offset.Y over all pages of a pass.
        /// </summary>
        private static int infoItemOffset = 0;
        private static int pageNumber = 0;
        private static float fullImageHeight = 0;
        private static bool copyrightDrawn = false;

        /// <summary>
        /// A null image throws ArgumentNullException, and null infoItems count as an empty list. An
        /// empty path from the provider, as when the dialog is canceled, throws
        /// OperationCanceledException.
        /// </summary>
        public static void SaveImage(ISaveFilePathProvider saveFilePathProvider,
                                     string shortDescription,
                                     Image image,
                                     IEnumerable<CameoInfoItem> infoItems,
                                     bool includePartialPictureInfo)
        {
            if (image == null)
            {
                Logger.Error($"{nameof(SaveImage)} was called with a null-reference for argument '{nameof(image)}'.");
                throw new ArgumentNullException(nameof(image));
            }
            if (infoItems == null)
            {
                infoItems = new List<CameoInfoItem>();
            }

            // The description only seeds the name when none is set yet, so a name set earlier is
            // kept.
            if (!saveFilePathProvider.HasFileName)
            {
                saveFilePathProvider.SetFileName(shortDescription);
            }

            string path = saveFilePathProvider.GetFileSavePath();
            FileSaveInfo saveInfo = new FileSaveInfo(path);

            if (string.IsNullOrEmpty(saveInfo.Filename))
            {
                Logger.Info($"{nameof(SaveImage)} operation was canceled by user.");
                throw new OperationCanceledException($"{nameof(SaveImage)} operation was canceled by user.");
            }

            SaveImageToFile(saveInfo, image, infoItems, includePartialPictureInfo);
        }

        private static void SaveImageToFile(FileSaveInfo saveInfo,
                                            Image image,
                                            IEnumerable<CameoInfoItem> infoItems,
                                            bool includePartialPictureInfo)
        {
            PrintDocument printDocument = new PrintDocument();
            PrinterSettings settings = printDocument.PrinterSettings;

            // With no printers installed, the PrintDocument pipeline can't run, so an error is
            // shown and InvalidPrinterException is thrown.
            if (PrinterSettings.InstalledPrinters.Count == 0)
            {
                Logger.Warn("This Windows system does not have any installed printers. Thus printing and saving images is not possible.");

                GuiHost.MessageBox.ShowError(Resources.NoPrintersInstalledErrorMessage);

                throw new InvalidPrinterException(settings);
            }

            string printerName = Resources.UnknownPrinterName;

            if (!settings.IsValid)
            {
                if (!string.IsNullOrEmpty(settings.PrinterName))
                {
                    printerName = settings.PrinterName;
                }

                Logger.WarnFormat("The current PrinterSettings for printer '{0}' are not valid. Thus printing and saving images is not possible.", printerName);

                GuiHost.MessageBox.ShowError(string.Format(Resources.InvalidPrinterSettingsFormat, printerName));

                throw new InvalidPrinterException(settings);
            }

            printDocument.BeginPrint += new PrintEventHandler(printDocument_BeginPrint);
            printDocument.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);

            // This height is provisional. For an 800x600 image, width becomes 1024, ratio 1.333
            // and height 768+256=1024. For 2000x1000, width stays 2000 and height is
            // 1000+256=1256.
            int width = Math.Max(image.Width, 1024);
            float ratio = (float)(image.Width) / image.Height;
            int height = (int)(width / ratio) + 256;

            printImage = image;
            printInfoItems = infoItems.ToList();
            printPartialPictureInfo = includePartialPictureInfo;

            // The measuring pass renders with no file name and format, only so that PrintPage can
            // add up fullImageHeight.
            BitmapPrintController testPrintController =
                new BitmapPrintController(null, null, width, height, 100, 100);
            printDocument.PrintController = testPrintController;
            printDocument.Print();
            _ = testPrintController.PageCount;
            testPrintController.Dispose();

            // The measured height replaces the estimate, with the fraction dropped after adding 1,
            // so 1843.6 becomes 1844.
            height = (int)(fullImageHeight + 1);

            BitmapPrintController saveBitmapController =
                new BitmapPrintController(saveInfo.Filename, saveInfo.Format, width, height, 100, 100);
            printDocument.PrintController = saveBitmapController;
            printDocument.Print();
            saveBitmapController.Dispose();
        }

        private static void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            e.Graphics.SetClip(e.Graphics.VisibleClipBounds);

            PointF offset = new PointF();

            // First page
            if (pageNumber == 1)
            {
                offset = Drawer.DrawImage(e, offset, printImage);
                offset = Drawer.DrawInformation(e, offset, null, printInfoItems, ref infoItemOffset);
            }
            // Additional pages
            else if (pageNumber > 1 && infoItemOffset < printInfoItems.Count)
            {
                offset = Drawer.DrawInformation(e, offset, null, printInfoItems, ref infoItemOffset);
            }
            
            if (infoItemOffset == printInfoItems.Count && !copyrightDrawn)
            {
                offset = Drawer.DrawCopyrightInfo(e, offset, null, printPartialPictureInfo, ref copyrightDrawn);
            }

            fullImageHeight += offset.Y;
            e.HasMorePages = (infoItemOffset < printInfoItems.Count) || (!copyrightDrawn);
            ++pageNumber;
        }

        /// <summary>
        /// The reset is needed for the second Print call. Without it, pageNumber would stay above 1
        /// and infoItemOffset at the count, so the image would not be drawn again.
        /// </summary>
        private static void printDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            infoItemOffset = 0;
            pageNumber = 1;
            fullImageHeight = 0;
            copyrightDrawn = false;
        }
    }
}
