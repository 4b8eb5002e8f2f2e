using System;

namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent
{
    /// <summary>
    /// view state object, defining "scrollbars"
    /// </summary>
    [Serializable]
    public class CameoViewState
    {
        
        #region ViewSpacePartMill

        private ushort x; // permille value
        /// <summary>
        /// X value in permille
        /// </summary>
        public ushort X
        {
            get { return this.x; }
        }

        private ushort y; // permille value
        /// <summary>
        /// Y value in permille
        /// </summary>
        public ushort Y
        {
            get { return this.y; }
        }
        /// <summary>
        /// witdh in permille
        /// </summary>
        private ushort w; // permille value
        public ushort W
        {
            get { return this.w; }
        }
        /// <summary>
        /// hight in permille value
        /// </summary>
        private ushort h; // permille value
        public ushort H
        {
            get { return this.h; }
        }

        /// <summary>
        /// Values are stored as given, with no check that they stay within 0 to 1000 permille.
        /// </summary>
        public void SetBounds(ushort x, ushort y, ushort w, ushort h)
        {
            this.x = x;
            this.y = y;
            this.w = w;
            this.h = h;
        }
        /// <summary>
        /// A region is valid only when it has non-zero width and height and does not start at 0,0.
        /// </summary>
        public bool IsValid
        {
            // if width and/or height is 0 it might have started off-screen so treat it as invalid
            get { return (
                ( (X != 0) || (Y != 0) )// except for this position
                && (W != 0) && (H != 0)); }
        }
        #endregion

                /// <summary>
        /// calculate the zoom step, based on the remaining part of visible window in permille and the base
        /// </summary>
        /// <param name="WPmille">remaining part of window width in permille</param>
        /// <param name="zoomBasePar">used base for exponential zoom</param>
        /// <returns>zoom step</returns>
        /// <summary>The content's own view data (a map keeps its viewport here as JSON).</summary>
        public string ComplementaryData { get; set; }

        public static Int32 GetZoomStep(UInt16 WPmille, Double zoomBasePar)
        {
            // Rounds the base-zoomBasePar logarithm of 1000/WPmille to the nearest step, e.g. W
            // 250, base 2 gives log2(4) = 2, and W 1000 gives 0.
            return
                (Int32)(
                (Math.Log((1000d / WPmille), 2d)/Math.Log(zoomBasePar, 2d)) + 0.5);
        }

        /// <summary>A copy, which a pane puts back after its stream was reconnected.</summary>
        public CameoViewState Clone()
        {
            return (CameoViewState)this.MemberwiseClone();
        }
    }
}
