using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;

namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoSpace
{
    /// <summary>
    /// The image panes of a monitor: a live cameo space, registered with the cameo service for its monitor while it
    /// exists. It holds GranularityLevel x GranularityLevel panes in rows, indexed row by row from 0; a maximized pane
    /// covers the others. Each pane shows what is put into it through the live content factory. Devices dropped on the
    /// space are taken by the controllers that handle its drag and drop (053's cameo sequence controller).
    /// </summary>
    public class CameoSpacePanel : Panel, ILiveCameoSpace, IFlexibleCameoSpace
    {
        private readonly List<Cameo> cameos = new List<Cameo>();
        private int granularityLevel;
        private bool showBars = true;

        public CameoSpacePanel(int monitorNr, int granularityLevel, ICameoContentFactory liveCameoContentFactory, ICameoDisplayableProxyFactory cameoDisplayableProxyFactory)
        {
            LiveCameoContentFactory = liveCameoContentFactory;
            CameoDisplayableProxyFactory = cameoDisplayableProxyFactory;
            AllowDrop = true;
            BackColor = Color.Black;
            GranularityLevel = granularityLevel;
            CameoService.CameoService.RegisterCameoSpace(this, monitorNr);
            // The application starts with a pane selected (the audio output and the tools follow the selected pane).
            if (CameoService.CameoService.SelectedCameo == null)
            {
                CameoService.CameoService.SelectedCameo = cameos[0];
            }
        }

        public event EventHandler IndexChanged;

        public IEnumerable<ICameo> Cameos => cameos.ToList();

        public bool ShowBars
        {
            get => showBars;
            set
            {
                showBars = value;
                cameos.ForEach(c => c.ShowBar = value);
            }
        }

        public int MinIndex => 0;

        public int MaxIndex => cameos.Count - 1;

        /// <summary>The panes per row (and rows); at least one. Panes beyond a smaller count are closed and go.</summary>
        public int GranularityLevel
        {
            get => granularityLevel;
            set
            {
                granularityLevel = Math.Max(1, value);
                int count = granularityLevel * granularityLevel;
                while (cameos.Count < count)
                {
                    var cameo = new Cameo(this) { ShowBar = showBars };
                    cameos.Add(cameo);
                    Controls.Add(cameo);
                }

                while (cameos.Count > count)
                {
                    Cameo cameo = cameos[cameos.Count - 1];
                    cameo.Close();
                    cameos.Remove(cameo);
                    cameo.Dispose();
                }

                PerformLayout();
                IndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal ICameoContentFactory LiveCameoContentFactory { get; }

        internal ICameoDisplayableProxyFactory CameoDisplayableProxyFactory { get; }

        /// <summary>What an empty pane shows.</summary>
        internal ICameoDisplayable EmptyDisplayable => CameoDisplayableProxyFactory.CreateCameoDisplayable(NullDisplayable.Instance);

        /// <summary>
        /// Swaps the places of two panes (of this kind of space, the same or two): each takes the other's index and
        /// bounds, keeping its content.
        /// </summary>
        public static void SwapCameos(ICameo first, ICameo second)
        {
            var cameo1 = (Cameo)first;
            var cameo2 = (Cameo)second;
            CameoSpacePanel space1 = cameo1.Space;
            CameoSpacePanel space2 = cameo2.Space;
            int index1 = space1.cameos.IndexOf(cameo1);
            int index2 = space2.cameos.IndexOf(cameo2);
            space1.cameos[index1] = cameo2;
            space2.cameos[index2] = cameo1;
            if (space1 != space2)
            {
                cameo1.Space = space2;
                cameo2.Space = space1;
                space2.Controls.Add(cameo1);
                space1.Controls.Add(cameo2);
            }

            foreach (CameoSpacePanel space in new[] { space1, space2 }.Distinct())
            {
                space.PerformLayout();
                space.IndexChanged?.Invoke(space, EventArgs.Empty);
            }
        }

        public int GetIndex(ICameo cameo) => cameos.IndexOf(cameo as Cameo);

        public ICameo GetCameo(int index) => index >= MinIndex && index <= MaxIndex ? cameos[index] : null;

        /// <summary>The visible pane at a point in screen coordinates (where a drag's events give it), or null.</summary>
        public ICameo GetCameoAtPoint(Point point)
        {
            Point client = PointToClient(point);
            return cameos.FirstOrDefault(c => c.Visible && c.Bounds.Contains(client));
        }

        /// <summary>A pane maximized covers the space (and its earlier maximized one is restored); the others are hidden meanwhile.</summary>
        internal void OnMaximizedChanged(Cameo changed)
        {
            foreach (Cameo cameo in cameos)
            {
                if (changed.Maximized && cameo != changed)
                {
                    cameo.Restore();
                }

                cameo.Visible = !changed.Maximized || cameo == changed;
            }

            PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            int n = granularityLevel;
            Size size = ClientSize;
            for (int index = 0; index < cameos.Count; index++)
            {
                int row = index / n;
                int column = index % n;
                cameos[index].Bounds = cameos[index].Maximized ? ClientRectangle
                    : Rectangle.FromLTRB(column * size.Width / n, row * size.Height / n, (column + 1) * size.Width / n, (row + 1) * size.Height / n);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CameoService.CameoService.UnregisterCameoSpace(this);
            }

            base.Dispose(disposing);
        }
    }
}
