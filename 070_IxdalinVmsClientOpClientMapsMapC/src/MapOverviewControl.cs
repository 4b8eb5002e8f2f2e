/*
 * A host control that paints its background with the appearance colour keyed "MapBackground" and
 * accepts drops. The colour is read at construction and again each time the host reports an
 * appearance change.
 */
using System.ComponentModel;
using System.Drawing;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapControllers
{
    public class MapOverviewControl : IxdalinControl
    {
        private readonly Container components;

        public MapOverviewControl()
        {
            InitializeComponent();
            InitializeControl();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            Name = "MapOverviewControl";
            Size = new Size(360, 224);
        }

        public override void OnAppearanceChanged(Appearance appearance)
        {
            // The appearance passed in is not used; the colour is looked up again from the
            // application's current appearance.
            Appearance_Changed();
        }
        private void InitializeControl()
        {
            Appearance_Changed();
            AllowDrop = true;

        }

        private void Appearance_Changed()
        {
            BackColor = GuiHost.Application.Appearance["MapBackground"];
        }
    }
}
