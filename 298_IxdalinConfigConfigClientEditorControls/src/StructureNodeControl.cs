using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;

namespace Ixdalin.Config.ConfigClient.EditorControls
{
    /// <summary>
    /// Gap fill: the page the config client shows for a structure node (an adapter or container
    /// node of the device tree that has no settings of its own): its background picture (690x400)
    /// with the node's description text, and the help topic of the page.
    /// </summary>
    public class StructureNodeControl : UserControl, IDeviceEditor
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

        /// <summary>The page itself; a structure node has no settings, so each step succeeds as it is.</summary>
        public Control Editor => this;

        public EditorActionResult OnActivate(IList objects) => EditorActionResult.Success;

        public EditorActionResult OnDeActivate() => EditorActionResult.Success;

        public EditorActionResult OnAccept() => EditorActionResult.Success;

        public EditorActionResult OnCancel() => EditorActionResult.Success;

        public EditorActionResult OnAppearanceChanged(Ixdalin.HostApplication.Api.Appearance appearance) => EditorActionResult.Success;
    }
}
