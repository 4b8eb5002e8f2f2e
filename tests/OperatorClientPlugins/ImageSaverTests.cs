using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using Ixdalin.Vms.Application;
using Ixdalin.Vms.Client.OpClient.InfoService;
using Ixdalin.Vms.Client.OpClient.SaveService;
using Xunit;

namespace Ixdalin.Tests.OperatorClientPlugins
{
    /// <summary>
    /// The save service's image saver (080): a still image with its information lines is laid out through the printing
    /// system (it needs an installed printer, e.g. a CUPS queue) and saved to the file the operator chose.
    /// </summary>
    public class ImageSaverTests
    {
        private class PathProvider : ISaveFilePathProvider
        {
            public string Path;
            public string Seed;
            public bool HasFileName => Seed != null;
            public void SetFileName(string fileNameSeed) => Seed = fileNameSeed;
            public string GetFileSavePath() => Path;
        }

        [Fact]
        public void AStillImageIsSavedToTheChosenFile()
        {
            Assert.True(PrinterSettings.InstalledPrinters.Count > 0, "no printer is installed");
            var provider = new PathProvider { Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "still-" + Guid.NewGuid() + ".bmp") };
            using (var image = new Bitmap(640, 480))
            {
                using (Graphics g = Graphics.FromImage(image))
                {
                    g.Clear(Color.Red);
                }

                ImageSaver.SaveImage(provider, "Camera 1", image, new[] { new CameoInfoItem("Camera", "Camera 1"), new CameoInfoItem("Time", "12/13/2026 22:00:00") }, false);
            }

            Assert.Equal("Camera 1", provider.Seed);
            using (var saved = new Bitmap(provider.Path))
            {
                // Saved as BMP (by its extension), 1024 wide (at least), the image on top scaled to the width, the text below.
                Assert.Equal(new byte[] { (byte)'B', (byte)'M' }, new[] { File.ReadAllBytes(provider.Path)[0], File.ReadAllBytes(provider.Path)[1] });
                Assert.Equal(1024, saved.Width);
                Assert.True(saved.Height > 768);
                Assert.Equal(Color.Red.ToArgb(), saved.GetPixel(512, 384).ToArgb());
                Assert.Equal(Color.White.ToArgb(), saved.GetPixel(1000, saved.Height - 2).ToArgb());
            }
            File.Delete(provider.Path);
        }

        [Fact]
        public void NoChosenFileCancelsTheSave()
        {
            using (var image = new Bitmap(16, 16))
            {
                Assert.Throws<OperationCanceledException>(() => ImageSaver.SaveImage(new PathProvider { Path = "", Seed = "x" }, "Camera 1", image, null, false));
            }
        }
    }
}
