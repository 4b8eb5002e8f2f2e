/*
 * Holds five button-state bitmaps loaded once from the Resources class into static fields, and
 * exposes each through a read-only static property, so every caller receives the same shared
 * Bitmap instance.
 */
using System.Drawing;

namespace Ixdalin.Vms.Config.Core
{
    internal class ConfigTabUltraButtonAppearance
    {
        /// <summary>
        /// Static initializers load all five bitmaps together the first time any member of this
        /// class is accessed.
        /// </summary>
        private static readonly Bitmap _bmpNormal = Resources.ImageNormal;
        private static readonly Bitmap _bmpNormalHover = Resources.ImageNormalHover;
        private static readonly Bitmap _bmpNormalPressed = Resources.ImageNormalPressed;

        private static readonly Bitmap _bmpPressed = Resources.ImagePressed;
        private static readonly Bitmap _bmpPressedHover = Resources.ImagePressedHover;

        /// <summary>
        /// Returns the cached field rather than a fresh copy on each call.
        /// </summary>
        public static Bitmap ImageNormal
        {
            get { return _bmpNormal; }
        }

        public static Bitmap ImageNormalHover
        {
            get { return _bmpNormalHover; }
        }

        public static Bitmap ImageNormalPressed
        {
            get { return _bmpNormalPressed; }
        }

        public static Bitmap ImagePressed
        {
            get { return _bmpPressed; }
        }

        public static Bitmap ImagePressedHover
        {
            get { return _bmpPressedHover; }
        }
    }
}
