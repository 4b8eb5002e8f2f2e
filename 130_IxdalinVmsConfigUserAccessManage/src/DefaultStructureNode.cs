/*
 * Leaf node that asks the registry's caption, image, menu and label-edit providers about its
 * linked object each time a property is read, with nothing cached, and reports no children.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Ixdalin.Vms.Config.UserAccessManagement
{
    internal class DefaultStructureNode : BaseStructureNode
    {
        public DefaultStructureNode(object linkedObject, UserGroupToolkitRegistry toolkitRegistry)
            : base(linkedObject, toolkitRegistry)
        {
        }

        protected internal override string Caption
        {
            // Looked up anew on every read, so a changed linked object shows its current caption.
            get { return Toolkit<Ixdalin.Controls.Toolkit.CaptionProvider>().Caption(this.LinkedObject); }
        }

        /// <summary>
        /// A new empty list on each call, so this node never has children.
        /// </summary>
        protected internal override IEnumerable Children()
        {
            return new ArrayList();
        }

        protected internal override Image Image
        {
            get { return Toolkit<Ixdalin.Controls.Toolkit.ImageProvider>().Image(this.LinkedObject); }
        }

        protected internal override Menu Menu
        {
            get { return Toolkit<Ixdalin.Controls.Toolkit.MenuProvider>().Menu(this.LinkedObject); }
        }

        protected internal override bool AllowLabelEdit
        {
            get { return Toolkit<Ixdalin.Controls.Toolkit.AllowLabelEditProvider>().Allow(this.LinkedObject); }
        }
    }
}
