using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixdalin.Config.ConfigClient.EditorControls
{
    /// <summary>
    /// Gap fill: the page the config client shows for a structure node (an adapter or container
    /// node of the device tree that has no settings of its own): its background picture (690x400)
    /// with the node's description text, and the help topic of the page.
    /// </summary>
    public class StructureNodeControl : UserControl
    {
        private readonly Label descriptionLabel;

        public StructureNodeControl(Image background, string description, Guid helpId)
        {
            HelpId = helpId;
            BackgroundImage = background;
            BackgroundImageLayout = ImageLayout.None;
            if (background != null)
            {
                Size = background.Size;
            }

            descriptionLabel = new Label
            {
                Text = description,
                Dock = DockStyle.Fill,
                BackColor = Color.Transparent,
                Padding = new Padding(20),
            };
            Controls.Add(descriptionLabel);
        }

        /// <summary>The help topic of the page.</summary>
        public Guid HelpId { get; }

        /// <summary>The description text shown on the page.</summary>
        public string Description => descriptionLabel.Text;
    }
}
