namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support
{
    using System.Drawing;
    using System.Windows.Forms;

    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;

    /// <summary>
    /// Base of the contents of an image pane: keeps the name, default status image and displayable, runs the
    /// content's own set-up and tear-down, and tells listeners once the content is available.
    /// </summary>
    public abstract class CameoContentBase : ICameoContent
    {
        protected CameoContentBase(string displayName, Image defaultStatusImage, ICameoDisplayable cameoDisplayable)
        {
            this.DisplayName = displayName;
            this.DefaultStatusImage = defaultStatusImage;
            this.CameoDisplayable = cameoDisplayable;
        }

        public event ContentAvailableHandler ContentAvailable;

        public string DisplayName { get; private set; }

        /// <summary>The image the pane shows as the content's state until the content is available.</summary>
        public Image DefaultStatusImage { get; private set; }

        public ICameoDisplayable CameoDisplayable { get; private set; }

        public virtual Control Control { get; set; }

        public abstract Control ReplaceView(ICameoContent oldContent);

        public virtual void SetUp(Control control)
        {
            this.SetUpContent(control);
        }

        public virtual void TearDown(ICameoContent newContent)
        {
            this.TearDownContent(newContent);
        }

        public virtual bool NeedsClick(Point p)
        {
            return false;
        }

        public virtual bool NeedsDoubleClick(Point p)
        {
            return false;
        }

        public virtual bool NeedsFocus(Point p)
        {
            return true;
        }

        public virtual bool NeedsSelection(Point p)
        {
            return true;
        }

        protected abstract void SetUpContent(Control control);

        protected abstract void TearDownContent(ICameoContent newContent);

        /// <summary>Marks the content as showing its picture.</summary>
        protected void SetAvailable()
        {
            this.OnContentAvailable(this);
        }

        protected virtual void OnContentAvailable(ICameoContent sender)
        {
            ContentAvailableHandler handler = this.ContentAvailable;
            if (handler != null)
            {
                handler(sender);
            }
        }
    }
}
