/*
 * Builds, when the type is first used, sixteen side-by-side strips that combine four option icons,
 * one strip for each on/off combination. GetImage stores the given settings in a shared static
 * field. The four private properties then read that field, and each contributes one bit to an
 * index. The index selects a cached bitmap, so every call with the same combination returns the
 * same Bitmap instance. The properties depend on GetImage assigning the field first.
 */
using System;
using System.Drawing;
using ObjectRepository.Packages.EventsAndAlarms;

namespace Ixdalin.Vms.Config.AlarmConfiguration
{
    internal class AlarmOptionsImageProvider
    {
        #region Private Fields

        /// <summary>
        /// Both sizes come from the camera icon, and every icon is drawn with a source rectangle of
        /// this size.
        /// </summary>
        private static readonly int ImageHeight;
        private static readonly int ImageWidth;

        private static readonly int BigWidth;
        private const int ImageCount = 4;

        private static Bitmap[] optionImages = new Bitmap[ImageCount];

        private static Bitmap[] images;
        private const int ImageGap = 6;
        /// <summary>
        /// 16 is 2^4, one image for each subset of the four icons, indexed 0 to 15.
        /// </summary>
        private static int MaskCount = 16;

        private static AlarmSettingItem alarmSettings = null;
        #endregion
        #region Constructor
        static AlarmOptionsImageProvider()
        {
            ImageHeight = Res.Camera.Height;
            ImageWidth = Res.Camera.Width;

            // A strip holds four icon slots and three gaps; for example, a 16-pixel icon gives
            // 16*4 + 6*3 = 82 pixels.
            BigWidth = ImageWidth * ImageCount + ImageGap * (ImageCount - 1);
            images = new Bitmap[MaskCount];

            // The array order must match the Mask bit values, because bit i draws optionImages[i].
            optionImages[0] = Res.Camera;
            optionImages[1] = Res.Notification;
            optionImages[2] = Res.Workflow;
            optionImages[3] = Res.Amg;

            for (int mask = 0; mask < MaskCount; mask++)
                InitializeImage(mask);
        }
        #endregion
        #region Private Methods

        private static void InitializeImage(int count)
        {
            images[count] = new Bitmap(BigWidth, ImageHeight);
            var g = Graphics.FromImage(images[count]);
            Rectangle sourceRectangle = new Rectangle(0, 0, ImageWidth, ImageHeight);
            for (int i = 0; i < ImageCount; ++i)
            {
                // Bit i draws icon i into slot i at a fixed x offset, and unset slots stay blank,
                // so icons keep their positions. For example, mask 5 (bits 0 and 2) draws Camera
                // at x=0 and Workflow at 2*(width+6).
                if ((count & (1 << i)) > 0)
                    g.DrawImage(optionImages[i],
                      new Rectangle((ImageWidth + ImageGap) * i, 0, ImageWidth, ImageHeight), sourceRectangle,
                      GraphicsUnit.Pixel);
            }
            g.Dispose();
        }

        [Flags]
        private enum Mask
        {
            None = 0x0,
            Camera = 0x1,
            Notification = 0x2,
            Workflow = 0x4,
            Amg = 0x8
        }

        #endregion

        #region Public Methods

        public static Bitmap GetImage(AlarmSettingItem settings)
        {
            alarmSettings = settings;
            // The flags are ORed into an index; for example, Camera|Workflow = 0x1|0x4 = 5 selects
            // images[5].
            var indexOfImage = (int)(Camera | Notification | Workflow | Amg);
            return images[indexOfImage];
        }

        #endregion

        #region Private Propeties

        private static Mask Camera
        {
            get
            {
                // Set as soon as one camera item records, protects its recording, or has an aux
                // command or predefined position on a dome camera.
                if (alarmSettings.AlarmCameraSettings.Count > 0)
                    foreach (AlarmCameraItem alarmCameraItem in alarmSettings.AlarmCameraSettings)
                        if (alarmCameraItem.Recording || alarmCameraItem.ProtectRecording ||
                            (!(alarmCameraItem.AuxCommand == null) && alarmCameraItem.Camera != null && alarmCameraItem.Camera.IsDomeCamera) ||
                            (!(alarmCameraItem.PredefinedPosition == null) && alarmCameraItem.Camera != null && alarmCameraItem.Camera.IsDomeCamera))
                            return Mask.Camera;
                return Mask.None;
            }
        }

        private static Mask Amg
        {
            get
            {
                if (alarmSettings.AmgRows.Count > 0)
                    return Mask.Amg;
                return Mask.None;
            }
        }

        private static Mask Notification
        {
            get
            {
                var notificationItem = alarmSettings.AlarmNotificationSettings;
                // Missing notification settings count as no notification, and only the Email flag
                // sets the bit.
                if (notificationItem == null)
                    return Mask.None;
                if (notificationItem.Email)
                    return Mask.Notification;
                return Mask.None;
            }
        }

        private static Mask Workflow
        {
            get
            {
                // Any one of these workflow flags, or a non-null workflow document or accept
                // script, sets the bit.
                if (alarmSettings.IsRecordOnly || alarmSettings.AutoClear || alarmSettings.FollowState ||
                    alarmSettings.AllowComment || alarmSettings.ForceWorkflow ||
                    alarmSettings.AggregateEventsIntoExistingAlarm ||
                    alarmSettings.DenyClearingWhileStateLasts || alarmSettings.WorkflowDocument != null ||
                    alarmSettings.ScriptOnAccept != null)
                {
                    return Mask.Workflow;
                }
                return Mask.None;
            }
        }
        #endregion
    }
}
