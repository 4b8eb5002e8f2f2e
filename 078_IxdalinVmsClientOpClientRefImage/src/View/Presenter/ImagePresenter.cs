/*
 * Shows still images in a PictureBox that it creates inside a parent, on a black background, sized
 * to keep the image's aspect ratio and centred. Show runs on the constructing thread through a
 * Windows Forms synchronization context, disposes the image it replaces and reports non-image
 * content through the error handler. GetContent returns a clone, so callers never hold the
 * displayed instance.
 */
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Ixdalin.Vms.Client.OpClient.RefImage.View.Presenter {
  internal class ImagePresenter : ViewContentPresenter {
    private PictureBox box;
    private readonly SynchronizationContext sc;

    public ImagePresenter(IErrorHandler errorHandler) : base(errorHandler) { 
      this.sc = new WindowsFormsSynchronizationContext();
    }

    internal override void Setup(Control parent) {
      this.box = new PictureBox();
      this.box.SizeMode = PictureBoxSizeMode.StretchImage;
      this.box.TabStop = false;
      parent.Controls.Add(this.box);
      parent.BackColor = Color.Black;
    }

    internal override void Show(object content) {
      // Send blocks the caller until the delegate has run on the context's thread.
      sc.Send(e => {
        if (content is Image) {
          if (this.box != null) {
            AdjustBoxSizeAndPosition(((Image)content).Size);
            if (this.box.Image != null) {
              this.box.Image.Dispose();
            }
            this.box.Image = content as Image;
          }
        } else {
          this.HandleError(this.box, Resources.AccessReferenceImageFailedMessage);
        }
      }, null);
    }

    /// <summary>
    /// Fits the box inside the parent. A relatively narrower image gets full height and is centred
    /// horizontally; any other image gets full width and is centred vertically. A 640x360 image in
    /// a 400x300 parent gives a 400x225 box at Y 37, and a 300x400 image gives 225x300 at X 87.
    /// </summary>
    private void AdjustBoxSizeAndPosition(Size imageSize) {
      float imageAspectRatio = (float)imageSize.Width / imageSize.Height;
      float boxAspectRatio = (float)box.Parent.Width / box.Parent.Height;
      Point boxLocation = new Point();
      Size newBoxSize = new Size(box.Parent.Size.Width, box.Parent.Size.Height);
      if (imageAspectRatio < boxAspectRatio) {
        newBoxSize.Width = (int)(box.Parent.Size.Height * imageAspectRatio);
        boxLocation.X = (box.Parent.Size.Width - newBoxSize.Width) / 2;
      } else {
        newBoxSize.Height = (int)(box.Parent.Size.Width / imageAspectRatio);
        boxLocation.Y = (box.Parent.Size.Height - newBoxSize.Height) / 2;
      }
      this.box.Location = boxLocation;
      this.box.Size = newBoxSize;
    }

    internal override object Host {
      get { return this.box; }
    }

    protected internal override object GetContent() {
      if (box == null || box.Image == null) {
        return null;
      }
      return box.Image.Clone();
    }
  }
}
