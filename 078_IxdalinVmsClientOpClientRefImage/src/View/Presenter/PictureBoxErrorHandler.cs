/*
 * Error handler for PictureBox targets: the size comes from the control, and the error bitmap
 * replaces the box's image.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ixdalin.Vms.Client.OpClient.RefImage.View.Presenter {
  internal class PictureBoxErrorHandler : ImageErrorHandler {
    protected override Size GetSize(object context) {
      return (context as Control).Size;
    }

    /// <summary>
    /// Any other context throws ArgumentException; the old image is disposed before the new one is
    /// set, and the box is invalidated with its children.
    /// </summary>
    protected override void SetImage(object context, Image image) {
      var currentImage = context as PictureBox;
      if (currentImage != null) {
        if (currentImage.Image != null) {
          currentImage.Image.Dispose();
          currentImage.Image = null;
        }
        currentImage.Image = image;
        currentImage.Invalidate(true);
      } else {
        throw new System.ArgumentException(
          "The context is not an instance of PictureBox");
      }
    }
  }
}
