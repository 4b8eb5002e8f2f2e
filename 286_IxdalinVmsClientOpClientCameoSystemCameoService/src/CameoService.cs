namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;

    /// <summary>Raised when the content of a pane changed; the pane holds the new content.</summary>
    public delegate void CameoContentChangedHandler(ICameo cameo, ICameoContent oldContent);

    /// <summary>Raised when another pane became the selected one.</summary>
    public delegate void SelectedCameoChangedHandler(ICameo selected, ICameo deselected);

    /// <summary>Raised when a pane became viewable or stopped being viewable.</summary>
    public delegate void CameoViewableChangedHandler(ICameo cameo);

    /// <summary>
    /// The operator client's register of its image panes: the cameo spaces (one per monitor, plus the alarm space)
    /// register here, their panes report content and viewability changes here, and the client's controllers find
    /// panes, their spaces and monitors, follow the selected pane and the contents through it. Runs on the GUI thread.
    /// </summary>
    public static class CameoService
    {
        private static readonly List<KeyValuePair<int, ICameoSpace>> Spaces = new List<KeyValuePair<int, ICameoSpace>>();

        private static ICameo selectedCameo;

        /// <summary>The content of any pane changed.</summary>
        public static event CameoContentChangedHandler CameoContentChanged;

        /// <summary>The selected pane changed, or the content of the selected pane changed.</summary>
        public static event CameoContentChangedHandler SelectedCameoContentChanged;

        public static event SelectedCameoChangedHandler SelectedCameoChanged;

        public static event CameoViewableChangedHandler CameoViewableChanged;

        /// <summary>The space showing the alarm panes (registered by the alarm window).</summary>
        public static ICameoSpace AlarmCameoSpace { get; set; }

        /// <summary>Every pane of every registered space and the alarm space.</summary>
        public static IEnumerable<ICameo> Cameos
        {
            get { return AllSpaces().SelectMany(s => s.Cameos).ToList(); }
        }

        public static ICameo SelectedCameo
        {
            get
            {
                return selectedCameo;
            }

            set
            {
                if (ReferenceEquals(value, selectedCameo))
                {
                    return;
                }

                ICameo deselected = selectedCameo;
                selectedCameo = value;
                SelectedCameoChanged?.Invoke(value, deselected);
                // The selected content changes with the selection.
                if (value != null)
                {
                    SelectedCameoContentChanged?.Invoke(value, deselected?.Content);
                }
            }
        }

        public static ICameoSpace SelectedCameoSpace
        {
            get { return GetCameoSpace(SelectedCameo); }
        }

        /// <summary>Registers the cameo space shown on a monitor (numbers from 1).</summary>
        public static void RegisterCameoSpace(ICameoSpace cameoSpace, int monitorNr)
        {
            UnregisterCameoSpace(cameoSpace);
            Spaces.Add(new KeyValuePair<int, ICameoSpace>(monitorNr, cameoSpace));
        }

        /// <summary>Removes a closed space; its selected pane is deselected.</summary>
        public static void UnregisterCameoSpace(ICameoSpace cameoSpace)
        {
            if (selectedCameo != null && ReferenceEquals(GetCameoSpace(selectedCameo), cameoSpace))
            {
                SelectedCameo = null;
            }

            Spaces.RemoveAll(p => ReferenceEquals(p.Value, cameoSpace));
        }

        /// <summary>Called by a pane once it shows a new content.</summary>
        public static void OnCameoContentChanged(ICameo cameo, ICameoContent oldContent)
        {
            CameoContentChanged?.Invoke(cameo, oldContent);
            if (ReferenceEquals(cameo, selectedCameo))
            {
                SelectedCameoContentChanged?.Invoke(cameo, oldContent);
            }
        }

        /// <summary>Called by a pane when its <see cref="ICameo.Viewable"/> changed.</summary>
        public static void OnCameoViewableChanged(ICameo cameo)
        {
            CameoViewableChanged?.Invoke(cameo);
        }

        public static IEnumerable<T> GetCameoSpaces<T>() where T : class, ICameoSpace
        {
            return Spaces.Select(p => p.Value).OfType<T>().ToList();
        }

        /// <summary>The space holding the pane, or null.</summary>
        public static ICameoSpace GetCameoSpace(ICameo cameo)
        {
            return cameo == null ? null : AllSpaces().FirstOrDefault(s => s.Cameos.Contains(cameo));
        }

        public static IFlexibleCameoSpace GetFlexibleCameoSpace(ICameo cameo)
        {
            return GetCameoSpace(cameo) as IFlexibleCameoSpace;
        }

        /// <summary>The space registered for a monitor, or null.</summary>
        public static ICameoSpace GetCameoSpaceFromMonitor(int monitorNr)
        {
            return Spaces.Where(p => p.Key == monitorNr).Select(p => p.Value).FirstOrDefault();
        }

        /// <summary>The monitor a space is registered for; 0 for none.</summary>
        public static int GetMonitorNr(ICameoSpace cameoSpace)
        {
            return Spaces.Where(p => ReferenceEquals(p.Value, cameoSpace)).Select(p => p.Key).FirstOrDefault();
        }

        /// <summary>The monitor of the space holding the pane; 0 for none.</summary>
        public static int GetMonitorNr(ICameo cameo)
        {
            return GetMonitorNr(GetCameoSpace(cameo));
        }

        public static bool IsAlarmCameo(ICameo cameo)
        {
            return cameo != null && AlarmCameoSpace != null && AlarmCameoSpace.Cameos.Contains(cameo);
        }

        public static bool IsLiveCameo(ICameo cameo)
        {
            return GetCameoSpace(cameo) is ILiveCameoSpace;
        }

        /// <summary>The pane showing the content, or null.</summary>
        public static ICameo FindCameo(ICameoContent content)
        {
            return content == null ? null : Cameos.FirstOrDefault(c => ReferenceEquals(c.Content, content));
        }

        public static ICameo FindCameo(Guid cameoId)
        {
            return Cameos.FirstOrDefault(c => c.ID == cameoId);
        }

        /// <summary>Gives the pane the keyboard focus.</summary>
        public static void Focus(ICameo cameo)
        {
            (cameo as Control)?.Focus();
        }

        public static ICameo FindTopAdjacentCameo(ICameo cameo)
        {
            return FindAdjacentCameo(cameo, (from, to) => to.Bottom <= from.Top && Overlap(from.Left, from.Right, to.Left, to.Right), (from, to) => from.Top - to.Bottom);
        }

        public static ICameo FindBottomAdjacentCameo(ICameo cameo)
        {
            return FindAdjacentCameo(cameo, (from, to) => to.Top >= from.Bottom && Overlap(from.Left, from.Right, to.Left, to.Right), (from, to) => to.Top - from.Bottom);
        }

        public static ICameo FindLeftAdjacentCameo(ICameo cameo)
        {
            return FindAdjacentCameo(cameo, (from, to) => to.Right <= from.Left && Overlap(from.Top, from.Bottom, to.Top, to.Bottom), (from, to) => from.Left - to.Right);
        }

        public static ICameo FindRightAdjacentCameo(ICameo cameo)
        {
            return FindAdjacentCameo(cameo, (from, to) => to.Left >= from.Right && Overlap(from.Top, from.Bottom, to.Top, to.Bottom), (from, to) => to.Left - from.Right);
        }

        private static IEnumerable<ICameoSpace> AllSpaces()
        {
            IEnumerable<ICameoSpace> spaces = Spaces.Select(p => p.Value);
            return AlarmCameoSpace == null || spaces.Contains(AlarmCameoSpace) ? spaces : spaces.Concat(new[] { AlarmCameoSpace });
        }

        private static bool Overlap(int start, int end, int otherStart, int otherEnd)
        {
            return start < otherEnd && otherStart < end;
        }

        /// <summary>
        /// The nearest visible pane of the same space lying in a direction (by the panes' bounds in the space), or
        /// null when there is none.
        /// </summary>
        private static ICameo FindAdjacentCameo(ICameo cameo, Func<Rectangle, Rectangle, bool> lies, Func<Rectangle, Rectangle, int> distance)
        {
            ICameoSpace space = GetCameoSpace(cameo);
            var control = cameo as Control;
            if (space == null || control == null)
            {
                return null;
            }

            Rectangle from = control.Bounds;
            return space.Cameos
                .Where(c => !ReferenceEquals(c, cameo) && c is Control other && other.Visible && lies(from, other.Bounds))
                .OrderBy(c => distance(from, ((Control)c).Bounds))
                .FirstOrDefault();
        }
    }
}
