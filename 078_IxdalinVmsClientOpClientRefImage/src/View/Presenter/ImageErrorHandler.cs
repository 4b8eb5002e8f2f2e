/*
 * Turns an error message into a bitmap for a subclass. HandleError asks GetSize for the target's
 * size, renders the image and passes it to SetImage, so a subclass decides only how to measure the
 * target and where the picture goes.
 */
using Ixdalin.HostApplication.GuiHost;
using System.Drawing;

namespace Ixdalin.Vms.Client.OpClient.RefImage.View.Presenter {
  internal abstract class ImageErrorHandler : IErrorHandler {
    private static readonly Brush Textbrush = Brushes.White;
    private static readonly StringFormat Format = new StringFormat {
      Alignment = StringAlignment.Center,
      LineAlignment = StringAlignment.Center,
      Trimming = StringTrimming.EllipsisCharacter
    };
    protected abstract Size GetSize(object context);
    protected abstract void SetImage(object context, Image image);

    void IErrorHandler.HandleError(object context, string messageText) {
      SetImage(context, GetErrorImage(GetSize(context), messageText));
    }

    /// <summary>
    /// Each call makes a new bitmap of the target's size and fills it with the host appearance
    /// colour CameoErrorBackground. It then draws the message centred in white, in the main form's
    /// font, with an ellipsis when the text doesn't fit.
    /// </summary>
    private static Image GetErrorImage(Size imageSize, string message) {
      Image image = new Bitmap(imageSize.Width, imageSize.Height);
      using (Graphics g = Graphics.FromImage(image)) {
        Font font = GuiHost.Application.MainForm.Font;
        RectangleF area = new RectangleF(0, 0, image.Width, image.Height);
        g.FillRectangle(new SolidBrush(GuiHost.Application.Appearance["CameoErrorBackground"]), area);
        g.DrawString(message, font, Textbrush, area, Format);
      }
      return image;
    }
  }
}
