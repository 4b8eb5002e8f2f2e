/*
 * Maps video codec profiles to frame sizes, and picks an encoder platform value for a device
 * platform from either a codec profile or a computed pixel rate. GetResolution uses a resolution
 * the caller marks as available and otherwise looks the size up in a fixed table keyed by profile.
 * Each PlatformId overload reduces its input to one of eight tiers: SD, 720p30, 720p60, 1080p30,
 * 1080p60, 5MP, UHD and 12MP. One overload computes pixels per second and compares the result with
 * thresholds, and the other looks the profile up in a fixed table. Both then pass the tier to a
 * private ConvertTo method that picks the EncoderPlatformEnum member for the device platform. The
 * class holds no fields, so calls share no state and need no particular order.
 */
using ObjectRepository.Packages.Video;



namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// Static extension class, so its public methods are called on a VcsVideoCodecProfileNew value
    /// or on an int height as if they were instance methods.
    /// </summary>
    public static class HdResolutionExtension
    {
        /// <summary>
        /// Returns the frame size for a codec profile as an HdResolution built from width then
        /// height. A reported resolution wins over the table, so the table only supplies a default
        /// for profiles whose actual size is not known. A profile absent from the switch yields a 0
        /// by 0 result rather than an exception, so callers must be ready for a zero size.
        /// </summary>
        public static HdResolution GetResolution(this VcsVideoCodecProfileNew codec, CodecResolution codecResolution)
        {
            // The null-conditional makes a null codecResolution and one with Available not true
            // both fall through to the table. Comparing with true keeps the null case false
            // instead of throwing.
            if (codecResolution?.Available == true)
            {
                // The reported ActualWidth and ActualHeight are used as they are, with no check
                // against the profile. A camera reporting a cropped or scaled size therefore
                // overrides the table value for the same profile.
                return new HdResolution(codecResolution.ActualWidth, codecResolution.ActualHeight);
            }

            // Profiles whose names differ only by a SKIP, Skip, DPTZ or ROI suffix return the same
            // size as their base profile here. Skipping affects frame rate, not frame size, and
            // the frame-rate effect is handled only in PlatformId.
            switch (codec)
            {
                // This first group, which covers the main H264 variants, the SD, VGA-crop and
                // D1-crop FEDC modes and H263, all share the 736 by 420 default. For example,
                // H264_FEDC_MODE_MP_D1_CROP_SKIP4 returns 736 by 420, not a D1 size.
                case VcsVideoCodecProfileNew.H264BaselinePlus:
                case VcsVideoCodecProfileNew.H264Main:
                case VcsVideoCodecProfileNew.H264MainRoi:
                case VcsVideoCodecProfileNew.H264MainUpright:
                case VcsVideoCodecProfileNew.H264Main43:
                case VcsVideoCodecProfileNew.H264MainDualRoi:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_SD_SKIP2:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_SD_SKIP3:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_SD_SKIP4:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_SD_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_SD_SKIP6:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_SD_DPTZ_SKIP2:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_SD_DPTZ_SKIP3:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_SD_DPTZ_SKIP4:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_SD_DPTZ_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_SD_DPTZ_SKIP6:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_VGA_CROP_4BY3_SKIP2:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_VGA_CROP_4BY3_SKIP3:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_VGA_CROP_4BY3_SKIP4:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_VGA_CROP_4BY3_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_VGA_CROP_4BY3_SKIP6:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_D1_CROP:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_D1_CROP_SKIP2:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_D1_CROP_SKIP3:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_D1_CROP_SKIP4:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_D1_CROP_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_D1_CROP_SKIP6:
                // H263 falls into the same 736 by 420 result through case fall-through, since C#
                // allows stacked empty case labels to share one return.
                case VcsVideoCodecProfileNew.H263:
                    return new HdResolution(736, 420);
                // The 720p group spans several frame-rate variants, 25, 50, 8 and 6, plus the
                // cropped and FEDC 720P modes. All of them return 1280 by 720 because the size
                // table ignores frame rate.
                case VcsVideoCodecProfileNew.HD720p25:
                case VcsVideoCodecProfileNew.HD720p50:
                case VcsVideoCodecProfileNew.HD720p8:
                case VcsVideoCodecProfileNew.HD720p6:
                case VcsVideoCodecProfileNew.HD720pCropped:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_720P_DPTZ:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_DPTZ_720P:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_720P__DPTZ:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_720P_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_720P_SKIP6:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_720P_SKIP7:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_720P_SKIP8:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_720P_SKIP9:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_720P_SKIP10:
                    return new HdResolution(1280, 720);

                // Every 1080p variant returns 1920 by 1080, including the 4-frame profile and the
                // FEDC DPTZ and SKIP modes. HD1920x1080 and its Cropped, Skip3 and Skip4 forms,
                // listed further down, return the same size.
                case VcsVideoCodecProfileNew.HD1080p25:
                case VcsVideoCodecProfileNew.HD1080p4:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1080P_DPTZ:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_DPTZ_1080P:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_1080P__DPTZ:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1080P_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1080P_SKIP6:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1080P_SKIP8:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1080P_SKIP9:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1080P_SKIP10:
                    return new HdResolution(1920, 1080);

                // HD1944p12 is keyed by height only; the table supplies 2592 as its width.
                case VcsVideoCodecProfileNew.HD1944p12:
                    return new HdResolution(2592, 1944);

                // H264Main1280 is keyed by a single number; the table maps it to 2272 wide by 1280
                // high.
                case VcsVideoCodecProfileNew.H264Main1280:
                    return new HdResolution(2272, 1280);

                case VcsVideoCodecProfileNew.HD1440x1080p:
                    return new HdResolution(1440, 1080);

                // HD1280x1024p here and HD1280x1024 further down are separate profiles with the
                // same 1280 by 1024 result.
                case VcsVideoCodecProfileNew.HD1280x1024p:
                    return new HdResolution(1280, 1024);

                // Upright profile, so the returned width 576 is smaller than the height 1024.
                case VcsVideoCodecProfileNew.H264_576x1024UprightCropped:
                    return new HdResolution(576, 1024);

                case VcsVideoCodecProfileNew.HD2704x2032:
                    return new HdResolution(2704, 2032);

                case VcsVideoCodecProfileNew.HD2992x1680:
                    return new HdResolution(2992, 1680);

                case VcsVideoCodecProfileNew.HD3840x2160:
                    return new HdResolution(3840, 2160);

                case VcsVideoCodecProfileNew.HD4000x3000:
                    return new HdResolution(4000, 3000);

                case VcsVideoCodecProfileNew.HD3584x2016:
                    return new HdResolution(3584, 2016);

                case VcsVideoCodecProfileNew.HD800x600:
                    return new HdResolution(800, 600);

                case VcsVideoCodecProfileNew.HD1024x768:
                    return new HdResolution(1024, 768);

                case VcsVideoCodecProfileNew.HD1280x960:
                    return new HdResolution(1280, 960);

                case VcsVideoCodecProfileNew.HD1600x1200:
                    return new HdResolution(1600, 1200);

                case VcsVideoCodecProfileNew.HD3648x2160:
                    return new HdResolution(3648, 2160);

                case VcsVideoCodecProfileNew.HD2640x2640:
                    return new HdResolution(2640, 2640);

                case VcsVideoCodecProfileNew.HD1792x1792:
                    return new HdResolution(1792, 1792);

                case VcsVideoCodecProfileNew.HD1024x1024:
                    return new HdResolution(1024, 1024);

                case VcsVideoCodecProfileNew.HD800x800:
                    return new HdResolution(800, 800);

                case VcsVideoCodecProfileNew.HD1536x864:
                    return new HdResolution(1536, 864);

                case VcsVideoCodecProfileNew.HD2560x1440:
                    return new HdResolution(2560, 1440);

                case VcsVideoCodecProfileNew.HD2560x960:
                    return new HdResolution(2560, 960);

                case VcsVideoCodecProfileNew.H264_3648x1080Fedc:
                    return new HdResolution(3648, 1080);

                case VcsVideoCodecProfileNew.HD1824x1080RoiPtz:
                    return new HdResolution(1824, 1080);

                case VcsVideoCodecProfileNew.HD1824x540:
                    return new HdResolution(1824, 540);

                case VcsVideoCodecProfileNew.HD1280x480:
                    return new HdResolution(1280, 480);

                case VcsVideoCodecProfileNew.HD1536x1536:
                    return new HdResolution(1536, 1536);

                // The RoiPtz variant returns the same 800 by 800 as HD800x800, so the size alone
                // cannot tell the two apart.
                case VcsVideoCodecProfileNew.HD800x800RoiPtz:
                    return new HdResolution(800, 800);

                case VcsVideoCodecProfileNew.HD768x768:
                    return new HdResolution(768, 768);

                case VcsVideoCodecProfileNew.HD768x288:
                    return new HdResolution(768, 288);

                case VcsVideoCodecProfileNew.HD2048x1536:
                    return new HdResolution(2048, 1536);

                case VcsVideoCodecProfileNew.HD2048x1152:
                    return new HdResolution(2048, 1152);

                case VcsVideoCodecProfileNew.HD2688x800:
                    return new HdResolution(2688, 800);

                case VcsVideoCodecProfileNew.HD672x240:
                    return new HdResolution(672, 240);

                case VcsVideoCodecProfileNew.HD608x360:
                    return new HdResolution(608, 360);

                case VcsVideoCodecProfileNew.HD640x240:
                    return new HdResolution(640, 240);

                case VcsVideoCodecProfileNew.HD768x576:
                    return new HdResolution(768, 576);

                case VcsVideoCodecProfileNew.HD3584x504:
                    return new HdResolution(3584, 504);

                // The cropped VGA profile returns 640 by 480, unlike the FEDC VGA crop modes in
                // the first group, which return 736 by 420.
                case VcsVideoCodecProfileNew.H264MainVgaCropped:
                    return new HdResolution(640, 480);

                // The Skip3, Skip6 and Skip2 variants in this run each return the full size of
                // their base profile. For example, HD2992x1680Skip3 gives 2992 by 1680, the same
                // as HD2992x1680.
                case VcsVideoCodecProfileNew.HD2992x1680Skip3:
                    return new HdResolution(2992, 1680);

                case VcsVideoCodecProfileNew.HD2704x2032Skip3:
                    return new HdResolution(2704, 2032);

                case VcsVideoCodecProfileNew.HD2640x2640Skip6:
                    return new HdResolution(2640, 2640);

                case VcsVideoCodecProfileNew.HD1792x1792Skip2:
                    return new HdResolution(1792, 1792);

                case VcsVideoCodecProfileNew.HD1824x1080:
                    return new HdResolution(1824, 1080);

                case VcsVideoCodecProfileNew.HD1216x720:
                    return new HdResolution(1216, 720);

                case VcsVideoCodecProfileNew.HD1280x1024:
                    return new HdResolution(1280, 1024);

                case VcsVideoCodecProfileNew.HD1920x1080:
                    return new HdResolution(1920, 1080);

                case VcsVideoCodecProfileNew.HD1920x1080Cropped:
                    return new HdResolution(1920, 1080);

                case VcsVideoCodecProfileNew.HD3072x1728:
                    return new HdResolution(3072, 1728);

                case VcsVideoCodecProfileNew.HD3072x1728Skip3:
                    return new HdResolution(3072, 1728);

                case VcsVideoCodecProfileNew.HD2688x1512:
                    return new HdResolution(2688, 1512);

                case VcsVideoCodecProfileNew.HD2304x1296:
                    return new HdResolution(2304, 1296);

                case VcsVideoCodecProfileNew.HD2688x1512Skip2:
                    return new HdResolution(2688, 1512);

                case VcsVideoCodecProfileNew.HD2304x1296Skip2:
                    return new HdResolution(2304, 1296);

                // SDDualStream returns the same 640 by 240 as HD640x240.
                case VcsVideoCodecProfileNew.SDDualStream:
                    return new HdResolution(640, 240);

                case VcsVideoCodecProfileNew.HD3264x1840:
                    return new HdResolution(3264, 1840);

                case VcsVideoCodecProfileNew.HD3264x1840Skip3:
                    return new HdResolution(3264, 1840);

                // For the three DualStream profiles, the returned size is the larger of the two
                // sizes in the name. Here that is 1024 by 1024 rather than 480 by 480; the next
                // two give 1280 by 720 and 1920 by 1080.
                case VcsVideoCodecProfileNew.DualStream480x480_1024x1024:
                    return new HdResolution(1024, 1024);

                case VcsVideoCodecProfileNew.DualStream1280x720_640x360:
                    return new HdResolution(1280, 720);

                case VcsVideoCodecProfileNew.DualStream1920x1080Skip2_176x120:
                    return new HdResolution(1920, 1080);

                case VcsVideoCodecProfileNew.HD3840x2160Skip6:
                    return new HdResolution(3840, 2160);

                case VcsVideoCodecProfileNew.HD3840x2160Skip3:
                    return new HdResolution(3840, 2160);

                case VcsVideoCodecProfileNew.HD3584x2016Skip8:
                    return new HdResolution(3584, 2016);

                // This profile spells its size with an underscore but returns the same 3264 by
                // 1840 as HD3264x1840Skip3.
                case VcsVideoCodecProfileNew.HD3264_1840Skip3:
                    return new HdResolution(3264, 1840);

                case VcsVideoCodecProfileNew.HD3072x1728Skip2:
                    return new HdResolution(3072, 1728);

                case VcsVideoCodecProfileNew.HD3584x2016Skip6:
                    return new HdResolution(3584, 2016);

                case VcsVideoCodecProfileNew.HD3584x2016Skip2:
                    return new HdResolution(3584, 2016);

                case VcsVideoCodecProfileNew.HD1920x1440Crop:
                    return new HdResolution(1920, 1440);

                case VcsVideoCodecProfileNew.HD2720x1530:
                    return new HdResolution(2720, 1530);

                case VcsVideoCodecProfileNew.HD2720x1530Skip2:
                    return new HdResolution(2720, 1530);

                case VcsVideoCodecProfileNew.HD1440x1440:
                    return new HdResolution(1440, 1440);

                case VcsVideoCodecProfileNew.HD2688x1520:
                    return new HdResolution(2688, 1520);

                case VcsVideoCodecProfileNew.HD2688x1520Skip2:
                    return new HdResolution(2688, 1520);

                case VcsVideoCodecProfileNew.HD1920x1080Skip4:
                    return new HdResolution(1920, 1080);

                case VcsVideoCodecProfileNew.HD1920x1080Skip3:
                    return new HdResolution(1920, 1080);

                case VcsVideoCodecProfileNew.HD1280x720Skip2:
                    return new HdResolution(1280, 720);

                case VcsVideoCodecProfileNew.HD1536x864Skip2:
                    return new HdResolution(1536, 864);

                // The FEDC 3072 by 1728 SKIP2 mode matches the non-FEDC HD3072x1728 sizes above.
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_3072x1728_SKIP2:
                    return new HdResolution(3072, 1728);

                // All FEDC 1536x864 modes, the single and dual DPTZ forms and SKIP3 to SKIP10,
                // return 1536 by 864 whatever their skip factor.
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1536x864_DPTZ:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_DPTZ_1536x864:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_1536x864__DPTZ:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1536x864_SKIP3:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1536x864_SKIP4:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1536x864_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1536x864_SKIP6:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1536x864_SKIP7:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1536x864_SKIP8:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1536x864_SKIP9:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1536x864_SKIP10:
                    return new HdResolution(1536, 864);

                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2560x1440_SKIP2:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2560x1440_SKIP3:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2560x1440_SKIP4:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2560x1440_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2560x1440_SKIP6:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2560x1440_SKIP7:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2560x1440_SKIP8:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2560x1440_SKIP9:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2560x1440_SKIP10:
                    return new HdResolution(2560, 1440);

                // The dual FEDC modes return the 3072 by 1728 primary size whatever second DPTZ
                // stream their names list, 720P, 1536x864 or 1080P, and whether they skip 4 or 6.
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_3072x1728_SKIP4__720P_DPTZ:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_3072x1728_SKIP4__1536x864_DPTZ:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_3072x1728_SKIP4__1080P_DPTZ:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_3072x1728_SKIP6__720P_DPTZ:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_3072x1728_SKIP6__1536x864_DPTZ:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_3072x1728_SKIP6__1080P_DPTZ:
                    return new HdResolution(3072, 1728);

                // These FEDC 3840x2160 skip modes all return the full 3840 by 2160 size.
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_3840x2160_SKIP2:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_3840x2160_SKIP4:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_3840x2160_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_3840x2160_SKIP7:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_3840x2160_SKIP8:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_3840x2160_SKIP9:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_3840x2160_SKIP10:
                    return new HdResolution(3840, 2160);

                // The FEDC 5BY4 crop modes return 1280 by 1024 for every skip factor from 2 to 10.
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1280x1024_CROP_5BY4_SKIP2:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1280x1024_CROP_5BY4_SKIP3:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1280x1024_CROP_5BY4_SKIP4:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1280x1024_CROP_5BY4_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1280x1024_CROP_5BY4_SKIP6:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1280x1024_CROP_5BY4_SKIP7:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1280x1024_CROP_5BY4_SKIP8:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1280x1024_CROP_5BY4_SKIP9:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1280x1024_CROP_5BY4_SKIP10:
                    return new HdResolution(1280, 1024);

                // The FEDC 4BY3 crop modes return 1920 by 1440 for every skip factor from 2 to 10,
                // the same size as HD1920x1440Crop.
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1920x1440_CROP_4BY3_SKIP2:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1920x1440_CROP_4BY3_SKIP3:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1920x1440_CROP_4BY3_SKIP4:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1920x1440_CROP_4BY3_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1920x1440_CROP_4BY3_SKIP6:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1920x1440_CROP_4BY3_SKIP7:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1920x1440_CROP_4BY3_SKIP8:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1920x1440_CROP_4BY3_SKIP9:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1920x1440_CROP_4BY3_SKIP10:
                    return new HdResolution(1920, 1440);

                // The FEDC 2688x1520 modes, SKIP3 to SKIP10, return 2688 by 1520, the same as
                // HD2688x1520.
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2688x1520_SKIP3:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2688x1520_SKIP4:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2688x1520_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2688x1520_SKIP6:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2688x1520_SKIP7:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2688x1520_SKIP8:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2688x1520_SKIP9:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2688x1520_SKIP10:
                    return new HdResolution(2688, 1520);

                // The low-latency main profile sits apart from the first group but returns the
                // same 736 by 420.
                case VcsVideoCodecProfileNew.H264MainLowLatency:
                    return new HdResolution(736, 420);

            }
            // This is reached only when codecResolution gave no available size and the profile
            // matched no case. The zero size marks an unknown profile; it is not a default
            // resolution.
            return new HdResolution(0, 0);
        }


        /// <summary>
        /// Chooses an encoder platform from a frame size and rate. It computes pixels per second,
        /// height times width times the rate divided by 10 and by skip, and walks thresholds from
        /// highest to lowest. The first threshold exceeded picks the tier, which is passed to a
        /// ConvertTo method with the device platform. It extends int, so it is called as
        /// height.PlatformId(width, ...); since only the product of the two is used, swapping
        /// height and width gives the same result.
        /// </summary>
        public static EncoderPlatformEnum PlatformId(this int height, int width, bool isSingleDefinition, int skip, int baseFrameRate, DevicePlatformEnum platform)
        {
            // A skip of 0 is treated as 1, meaning every frame. Without this, dividing the double
            // rate by an int zero would give positive infinity for any nonzero frame area, which
            // would always pick the 12MP tier.
            if (skip == 0)
            {
                skip = 1;
            }

            // A zero rate defaults to 300. After the division by 10 below that counts as 30, so a
            // caller with no rate gets the 30 per second case rather than a zero pixel rate and
            // the SD tier.
            if (baseFrameRate == 0)
            {
                baseFrameRate = 300;
            }

            // A single-definition request returns the SD tier at once, whatever the size and rate.
            // The defaults above have no effect on this path.
            if (isSingleDefinition)
            {
                return ConvertToSd(platform);
            }

            // height times width is multiplied as int before the cast to double, so the product
            // must stay within int range; 3840 by 2160 is 8294400, far below the limit. For
            // example, 1920 by 1080 with rate 300 and skip 1 gives 2073600 times 300 divided by
            // 10, which is 62208000. The same size with skip 2 gives 31104000.
            double pixelRate = (double)(height * width) * baseFrameRate / 10.0d / skip;
            // Above 300 million pixels per second the tier is 12MP. For example, 4000 by 3000 at
            // rate 300 gives 12000000 times 30, which is 360000000. Each test uses a strict
            // greater-than, so a rate exactly on a threshold falls to the next lower tier.
            if (pixelRate > 300000000)
            {
                return ConvertTo12Mp(platform);
            }

            // Between 200 and 300 million the tier is UHD. For example, 3840 by 2160 at rate 300
            // gives 8294400 times 30, which is 248832000.
            if (pixelRate > 200000000)
            {
                return ConvertToUhd(platform);
            }

            // Between 140 and 200 million the tier is 5MP. For example, 2592 by 1944 at rate 300
            // gives 5038848 times 30, which is 151165440.
            if (pixelRate > 140000000)
            {
                return ConvertToHd5Mp(platform);
            }

            // Between 70 and 140 million the tier is 1080p60. For example, 1920 by 1080 at rate
            // 600 gives 2073600 times 60, which is 124416000.
            if (pixelRate > 70000000)
            {
                return ConvertToHd1080p60(platform);
            }

            // Between 60 and 70 million the tier is 1080p30, the narrowest band. It catches 1920
            // by 1080 at rate 300, which is 62208000.
            if (pixelRate > 60000000)
            {
                return ConvertToHd1080p30(platform);
            }

            // Between 32 and 60 million the tier is 720p60. For example, 1280 by 720 at rate 600
            // gives 921600 times 60, which is 55296000.
            if (pixelRate > 32000000)
            {
                return ConvertToHd720p60(platform);
            }

            // Between 10 and 32 million the tier is 720p30. For example, 1280 by 720 at rate 300
            // gives 27648000, and 1920 by 1080 at rate 300 with skip 2 gives 31104000, which also
            // lands here.
            if (pixelRate > 10000000)
            {
                return ConvertToHd720p30(platform);
            }

            // Anything at or below 10 million, including 640 by 480 at rate 300 (9216000), a
            // negative rate from a negative skip, and a NaN from a zero area with zero skip, is
            // SD. NaN fails every comparison above, so it reaches this line.
            return ConvertToSd(platform);
        }

        /// <summary>
        /// Chooses an encoder platform from the codec profile alone, using a fixed profile-to-tier
        /// table instead of a computed pixel rate. The tier depends only on the profile name, so a
        /// profile's frame size and reported resolution play no part. Profiles not listed go to
        /// ConvertToUnknown rather than the SD mapper.
        /// </summary>
        public static EncoderPlatformEnum PlatformId(this VcsVideoCodecProfileNew codec, DevicePlatformEnum platform)
        {
            // Skip and frame-rate variants often land in a lower tier than their base size. For
            // example, HD3840x2160 is UHD, HD3840x2160Skip3 is 1080p30 and HD3840x2160Skip6 is
            // 720p60. Adding a profile means placing it in this switch as well as in
            // GetResolution.
            switch (codec)
            {
                // SD tier. Besides the SD, VGA and D1 FEDC modes, this group holds low-rate
                // profiles such as HD720p8, HD720p6 and HD1080p4, and the high-skip FEDC modes.
                // Examples are 720P SKIP5 to SKIP10, 1080P SKIP8 to SKIP10, and 1920x1440 4BY3
                // SKIP9 and SKIP10.
                case VcsVideoCodecProfileNew.H264BaselinePlus:
                case VcsVideoCodecProfileNew.H264Main:
                case VcsVideoCodecProfileNew.HD720p8:
                case VcsVideoCodecProfileNew.HD720p6:
                case VcsVideoCodecProfileNew.HD1080p4:
                case VcsVideoCodecProfileNew.H264MainRoi:
                case VcsVideoCodecProfileNew.H264MainUpright:
                case VcsVideoCodecProfileNew.H264Main43:
                case VcsVideoCodecProfileNew.H264MainDualRoi:
                case VcsVideoCodecProfileNew.HD720pCropped:
                case VcsVideoCodecProfileNew.HD768x288:
                case VcsVideoCodecProfileNew.HD672x240:
                case VcsVideoCodecProfileNew.HD608x360:
                case VcsVideoCodecProfileNew.HD640x240:
                case VcsVideoCodecProfileNew.HD768x576:
                case VcsVideoCodecProfileNew.H264MainVgaCropped:
                case VcsVideoCodecProfileNew.SDDualStream:
                case VcsVideoCodecProfileNew.HD1920x1080Skip4:
                case VcsVideoCodecProfileNew.HD1920x1080Skip3:
                case VcsVideoCodecProfileNew.HD1280x720Skip2:
                case VcsVideoCodecProfileNew.HD1536x864Skip2:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_SD_SKIP2:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_SD_SKIP3:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_SD_SKIP4:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_SD_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_SD_SKIP6:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_SD_DPTZ_SKIP2:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_SD_DPTZ_SKIP3:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_SD_DPTZ_SKIP4:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_SD_DPTZ_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_SD_DPTZ_SKIP6:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_VGA_CROP_4BY3_SKIP2:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_VGA_CROP_4BY3_SKIP3:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_VGA_CROP_4BY3_SKIP4:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_VGA_CROP_4BY3_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_VGA_CROP_4BY3_SKIP6:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_D1_CROP:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_D1_CROP_SKIP2:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_D1_CROP_SKIP3:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_D1_CROP_SKIP4:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_D1_CROP_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_D1_CROP_SKIP6:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_720P_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_720P_SKIP6:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_720P_SKIP7:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_720P_SKIP8:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_720P_SKIP9:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_720P_SKIP10:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1536x864_SKIP4:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1536x864_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1536x864_SKIP6:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1536x864_SKIP7:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1536x864_SKIP8:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1536x864_SKIP9:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1536x864_SKIP10:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1080P_SKIP8:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1080P_SKIP9:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1080P_SKIP10:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1280x1024_CROP_5BY4_SKIP4:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1280x1024_CROP_5BY4_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1280x1024_CROP_5BY4_SKIP6:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1280x1024_CROP_5BY4_SKIP7:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1280x1024_CROP_5BY4_SKIP8:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1280x1024_CROP_5BY4_SKIP9:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1280x1024_CROP_5BY4_SKIP10:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1920x1440_CROP_4BY3_SKIP9:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1920x1440_CROP_4BY3_SKIP10:
                    return ConvertToSd(platform);

                // 720p30 tier. It holds HD720p25 and several larger sizes at low rates or high
                // skip factors, such as HD1944p12, HD3584x2016Skip6 and Skip8, and the FEDC
                // 3840x2160 SKIP8 to SKIP10 modes.
                case VcsVideoCodecProfileNew.HD720p25:
                case VcsVideoCodecProfileNew.HD1944p12:
                case VcsVideoCodecProfileNew.H264_576x1024UprightCropped:
                case VcsVideoCodecProfileNew.HD800x600:
                case VcsVideoCodecProfileNew.HD1024x768:
                case VcsVideoCodecProfileNew.HD1024x1024:
                case VcsVideoCodecProfileNew.HD800x800:
                case VcsVideoCodecProfileNew.HD1824x540:
                case VcsVideoCodecProfileNew.HD1280x480:
                case VcsVideoCodecProfileNew.HD800x800RoiPtz:
                case VcsVideoCodecProfileNew.HD3584x2016Skip8:
                case VcsVideoCodecProfileNew.HD3584x2016Skip6:
                case VcsVideoCodecProfileNew.HD768x768:
                case VcsVideoCodecProfileNew.HD1216x720:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_720P_DPTZ:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_DPTZ_720P:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_720P__DPTZ:
                // The dual 3072x1728 modes with skip 6 fall here, one tier below their skip 4
                // counterparts in the 720p60 group.
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_3072x1728_SKIP6__720P_DPTZ:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_3072x1728_SKIP6__1536x864_DPTZ:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_3072x1728_SKIP6__1080P_DPTZ:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2560x1440_SKIP4:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1536x864_SKIP3:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1080P_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1080P_SKIP6:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2560x1440_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2560x1440_SKIP6:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2560x1440_SKIP7:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2560x1440_SKIP8:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2560x1440_SKIP9:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2560x1440_SKIP10:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_3840x2160_SKIP8:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_3840x2160_SKIP9:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_3840x2160_SKIP10:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1280x1024_CROP_5BY4_SKIP2:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1280x1024_CROP_5BY4_SKIP3:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1920x1440_CROP_4BY3_SKIP3:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1920x1440_CROP_4BY3_SKIP4:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1920x1440_CROP_4BY3_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1920x1440_CROP_4BY3_SKIP6:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1920x1440_CROP_4BY3_SKIP7:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1920x1440_CROP_4BY3_SKIP8:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2688x1520_SKIP4:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2688x1520_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2688x1520_SKIP6:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2688x1520_SKIP7:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2688x1520_SKIP8:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2688x1520_SKIP9:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2688x1520_SKIP10:
                    return ConvertToHd720p30(platform);

                // 720p60 tier. It holds HD720p50, mid-size profiles, and larger sizes with
                // moderate skip, such as HD3840x2160Skip6, HD3072x1728Skip2 and FEDC 3840x2160
                // SKIP5 and SKIP7.
                case VcsVideoCodecProfileNew.HD720p50:
                case VcsVideoCodecProfileNew.HD1440x1080p:
                case VcsVideoCodecProfileNew.HD1280x1024p:
                case VcsVideoCodecProfileNew.HD1280x960:
                case VcsVideoCodecProfileNew.HD1536x864:
                case VcsVideoCodecProfileNew.HD3584x504:
                case VcsVideoCodecProfileNew.HD2992x1680Skip3:
                case VcsVideoCodecProfileNew.HD2704x2032Skip3:
                case VcsVideoCodecProfileNew.HD2640x2640Skip6:
                case VcsVideoCodecProfileNew.HD1792x1792Skip2:
                case VcsVideoCodecProfileNew.HD1280x1024:
                case VcsVideoCodecProfileNew.HD3072x1728Skip3:
                case VcsVideoCodecProfileNew.HD2304x1296Skip2:
                case VcsVideoCodecProfileNew.HD3264x1840Skip3:
                case VcsVideoCodecProfileNew.DualStream480x480_1024x1024:
                case VcsVideoCodecProfileNew.DualStream1280x720_640x360:
                case VcsVideoCodecProfileNew.HD3840x2160Skip6:
                case VcsVideoCodecProfileNew.HD3264_1840Skip3:
                case VcsVideoCodecProfileNew.HD3072x1728Skip2:
                case VcsVideoCodecProfileNew.HD2720x1530Skip2:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1536x864_DPTZ:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_DPTZ_1536x864:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_1536x864__DPTZ:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_3072x1728_SKIP4__720P_DPTZ:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_3072x1728_SKIP4__1536x864_DPTZ:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_3072x1728_SKIP4__1080P_DPTZ:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2560x1440_SKIP2:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2560x1440_SKIP3:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_3840x2160_SKIP5:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_3840x2160_SKIP7:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1920x1440_CROP_4BY3_SKIP2:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_2688x1520_SKIP3:
                    return ConvertToHd720p60(platform);

                // 1080p30 tier. It holds HD1080p25, the 1080-high profiles, HD1600x1200,
                // HD1440x1440, and larger sizes at skip 2 to 4, such as HD3840x2160Skip3 and FEDC
                // 3840x2160 SKIP4.
                case VcsVideoCodecProfileNew.HD1080p25:
                case VcsVideoCodecProfileNew.HD1600x1200:
                case VcsVideoCodecProfileNew.HD1824x1080RoiPtz:
                case VcsVideoCodecProfileNew.HD2688x800:
                case VcsVideoCodecProfileNew.HD1824x1080:
                case VcsVideoCodecProfileNew.HD1920x1080:
                case VcsVideoCodecProfileNew.HD1920x1080Cropped:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_1080P_DPTZ:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_DPTZ_1080P:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_DUAL_1080P__DPTZ:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_3840x2160_SKIP4:
                case VcsVideoCodecProfileNew.HD2688x1512Skip2:
                case VcsVideoCodecProfileNew.DualStream1920x1080Skip2_176x120:
                case VcsVideoCodecProfileNew.HD3840x2160Skip3:
                case VcsVideoCodecProfileNew.HD1440x1440:
                case VcsVideoCodecProfileNew.HD2688x1520Skip2:
                    return ConvertToHd1080p30(platform);

                // 1080p60 tier. It holds sizes from about 2048 by 1152 up to 2720 by 1530, plus
                // HD3584x2016Skip2 and the FEDC 3072x1728 and 3840x2160 SKIP2 modes.
                case VcsVideoCodecProfileNew.H264Main1280:
                case VcsVideoCodecProfileNew.HD1792x1792:
                case VcsVideoCodecProfileNew.HD2560x1440:
                case VcsVideoCodecProfileNew.HD2560x960:
                case VcsVideoCodecProfileNew.HD3584x2016Skip2:
                case VcsVideoCodecProfileNew.H264_3648x1080Fedc:
                case VcsVideoCodecProfileNew.HD1536x1536:
                case VcsVideoCodecProfileNew.HD2048x1152:
                case VcsVideoCodecProfileNew.HD2048x1536:
                case VcsVideoCodecProfileNew.HD2688x1512:
                case VcsVideoCodecProfileNew.HD2304x1296:
                case VcsVideoCodecProfileNew.HD1920x1440Crop:
                case VcsVideoCodecProfileNew.HD2720x1530:
                case VcsVideoCodecProfileNew.HD2688x1520:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_3072x1728_SKIP2:
                case VcsVideoCodecProfileNew.H264_FEDC_MODE_MP_3840x2160_SKIP2:
                    return ConvertToHd1080p60(platform);

                // 5MP tier. Only these four full-rate profiles reach it through the table.
                case VcsVideoCodecProfileNew.HD2704x2032:
                case VcsVideoCodecProfileNew.HD2992x1680:
                case VcsVideoCodecProfileNew.HD3072x1728:
                case VcsVideoCodecProfileNew.HD3264x1840:
                    return ConvertToHd5Mp(platform);

                // UHD tier. It covers these four full-rate profiles, including the square
                // HD2640x2640.
                case VcsVideoCodecProfileNew.HD3840x2160:
                case VcsVideoCodecProfileNew.HD3584x2016:
                case VcsVideoCodecProfileNew.HD3648x2160:
                case VcsVideoCodecProfileNew.HD2640x2640:
                    return ConvertToUhd(platform);

                // 12MP tier. HD4000x3000 is the only profile the table places here.
                case VcsVideoCodecProfileNew.HD4000x3000:
                    return ConvertTo12Mp(platform);

                // The low-latency main profile is listed after the other tiers but maps to SD,
                // like the other main H264 profiles in the first group.
                case VcsVideoCodecProfileNew.H264MainLowLatency:
                    return ConvertToSd(platform);
            }

            // Unlisted profiles get the Unknown mapper's SD-style value, not
            // EncoderPlatformEnum.None, for any known device platform.
            return ConvertToUnknown(platform);
        }

        /// <summary>
        /// Maps a device platform to its SD encoder value. Cpp3 and CppEnc share the Cpp3 value,
        /// and all six Cpp13 and Cpp14 variants share one combined value.
        /// </summary>
        private static EncoderPlatformEnum ConvertToSd(DevicePlatformEnum devicePlatform)
        {
            switch (devicePlatform)
            {
                case DevicePlatformEnum.Cpp3:
                case DevicePlatformEnum.CppEnc:
                    return EncoderPlatformEnum.Cpp3SDV2;
                case DevicePlatformEnum.Cpp4:
                    return EncoderPlatformEnum.Cpp4SDV2;
                case DevicePlatformEnum.Cpp5:
                    return EncoderPlatformEnum.Cpp5SDV2;
                case DevicePlatformEnum.Cpp6:
                    return EncoderPlatformEnum.Cpp6SDV2;
                case DevicePlatformEnum.Cpp7:
                    return EncoderPlatformEnum.Cpp7SDV2;
                case DevicePlatformEnum.Cpp73:
                    return EncoderPlatformEnum.Cpp73SDV2;
                case DevicePlatformEnum.Cpp13:
                case DevicePlatformEnum.Cpp14dot1:
                case DevicePlatformEnum.Cpp14dot2:
                case DevicePlatformEnum.Cpp14m:
                case DevicePlatformEnum.Cpp14dot2dotSMARC:
                case DevicePlatformEnum.Cpp14dot3:
                    return EncoderPlatformEnum.Cpp13And14xSDV2;
                // Any device platform not listed, in this and every other ConvertTo method, yields
                // EncoderPlatformEnum.None rather than throwing. Callers must handle None for
                // devices outside these families.
                default:
                    return EncoderPlatformEnum.None;
            }
        }

        /// <summary>
        /// Maps a device platform to its 720p30 encoder value, with the same grouping of Cpp3 with
        /// CppEnc and of the Cpp13 and Cpp14 variants as the SD mapper.
        /// </summary>
        private static EncoderPlatformEnum ConvertToHd720p30(DevicePlatformEnum devicePlatform)
        {
            switch (devicePlatform)
            {
                case DevicePlatformEnum.Cpp3:
                case DevicePlatformEnum.CppEnc:
                    return EncoderPlatformEnum.Cpp3HD720p30V2;
                case DevicePlatformEnum.Cpp4:
                    return EncoderPlatformEnum.Cpp4HD720p30V2;
                // Cpp5 gets its SD value here and in every other ConvertTo method, so a Cpp5
                // device always receives Cpp5SDV2 whatever tier is chosen.
                case DevicePlatformEnum.Cpp5:
                    return EncoderPlatformEnum.Cpp5SDV2;
                case DevicePlatformEnum.Cpp6:
                    return EncoderPlatformEnum.Cpp6HD720p30V2;
                case DevicePlatformEnum.Cpp7:
                    return EncoderPlatformEnum.Cpp7HD720p30V2;
                case DevicePlatformEnum.Cpp73:
                    return EncoderPlatformEnum.Cpp73HD720p30V2;
                case DevicePlatformEnum.Cpp13:
                case DevicePlatformEnum.Cpp14dot1:
                case DevicePlatformEnum.Cpp14dot2:
                case DevicePlatformEnum.Cpp14m:
                case DevicePlatformEnum.Cpp14dot2dotSMARC:
                case DevicePlatformEnum.Cpp14dot3:
                    return EncoderPlatformEnum.Cpp13And14xHD720p30V2;
                default:
                    return EncoderPlatformEnum.None;
            }
        }

        /// <summary>
        /// Maps a device platform to its 720p60 encoder value. Apart from Cpp5, each listed
        /// platform has its own 720p60 member.
        /// </summary>
        private static EncoderPlatformEnum ConvertToHd720p60(DevicePlatformEnum devicePlatform)
        {
            switch (devicePlatform)
            {
                case DevicePlatformEnum.Cpp3:
                case DevicePlatformEnum.CppEnc:
                    return EncoderPlatformEnum.Cpp3HD720p60V2;
                case DevicePlatformEnum.Cpp4:
                    return EncoderPlatformEnum.Cpp4HD720p60V2;
                case DevicePlatformEnum.Cpp5:
                    return EncoderPlatformEnum.Cpp5SDV2;
                case DevicePlatformEnum.Cpp6:
                    return EncoderPlatformEnum.Cpp6HD720p60V2;
                case DevicePlatformEnum.Cpp7:
                    return EncoderPlatformEnum.Cpp7HD720p60V2;
                case DevicePlatformEnum.Cpp73:
                    return EncoderPlatformEnum.Cpp73HD720p60V2;
                case DevicePlatformEnum.Cpp13:
                case DevicePlatformEnum.Cpp14dot1:
                case DevicePlatformEnum.Cpp14dot2:
                case DevicePlatformEnum.Cpp14m:
                case DevicePlatformEnum.Cpp14dot2dotSMARC:
                case DevicePlatformEnum.Cpp14dot3:
                    return EncoderPlatformEnum.Cpp13And14xHD720p60V2;
                default:
                    return EncoderPlatformEnum.None;
            }
        }

        /// <summary>
        /// Maps a device platform to its 1080p30 encoder value. For Cpp3 and CppEnc this value is
        /// also the highest tier: the 1080p60, 5MP, UHD and 12MP mappers all return Cpp3HD1080p30V2
        /// for them.
        /// </summary>
        private static EncoderPlatformEnum ConvertToHd1080p30(DevicePlatformEnum devicePlatform)
        {
            switch (devicePlatform)
            {
                case DevicePlatformEnum.Cpp3:
                case DevicePlatformEnum.CppEnc:
                    return EncoderPlatformEnum.Cpp3HD1080p30V2;
                case DevicePlatformEnum.Cpp4:
                    return EncoderPlatformEnum.Cpp4HD1080p30V2;
                case DevicePlatformEnum.Cpp5:
                    return EncoderPlatformEnum.Cpp5SDV2;
                case DevicePlatformEnum.Cpp6:
                    return EncoderPlatformEnum.Cpp6HD1080p30V2;
                case DevicePlatformEnum.Cpp7:
                    return EncoderPlatformEnum.Cpp7HD1080p30V2;
                case DevicePlatformEnum.Cpp73:
                    return EncoderPlatformEnum.Cpp73HD1080p30V2;
                case DevicePlatformEnum.Cpp13:
                case DevicePlatformEnum.Cpp14dot1:
                case DevicePlatformEnum.Cpp14dot2:
                case DevicePlatformEnum.Cpp14m:
                case DevicePlatformEnum.Cpp14dot2dotSMARC:
                case DevicePlatformEnum.Cpp14dot3:
                    return EncoderPlatformEnum.Cpp13And14xHD1080p30V2;
                default:
                    return EncoderPlatformEnum.None;
            }
        }

        /// <summary>
        /// Maps a device platform to its 1080p60 encoder value. Cpp3 and CppEnc stay at their
        /// 1080p30 value, while Cpp4, Cpp6, Cpp7, Cpp73 and the Cpp13 and Cpp14 family get a
        /// 1080p60 member.
        /// </summary>
        private static EncoderPlatformEnum ConvertToHd1080p60(DevicePlatformEnum devicePlatform)
        {
            switch (devicePlatform)
            {
                case DevicePlatformEnum.Cpp3:
                case DevicePlatformEnum.CppEnc:
                    return EncoderPlatformEnum.Cpp3HD1080p30V2;
                case DevicePlatformEnum.Cpp4:
                    return EncoderPlatformEnum.Cpp4HD1080p60V2;
                case DevicePlatformEnum.Cpp5:
                    return EncoderPlatformEnum.Cpp5SDV2;
                case DevicePlatformEnum.Cpp6:
                    return EncoderPlatformEnum.Cpp6HD1080p60V2;
                case DevicePlatformEnum.Cpp7:
                    return EncoderPlatformEnum.Cpp7HD1080p60V2;
                case DevicePlatformEnum.Cpp73:
                    return EncoderPlatformEnum.Cpp73HD1080p60V2;
                case DevicePlatformEnum.Cpp13:
                case DevicePlatformEnum.Cpp14dot1:
                case DevicePlatformEnum.Cpp14dot2:
                case DevicePlatformEnum.Cpp14m:
                case DevicePlatformEnum.Cpp14dot2dotSMARC:
                case DevicePlatformEnum.Cpp14dot3:
                    return EncoderPlatformEnum.Cpp13And14xHD1080p60V2;
                default:
                    return EncoderPlatformEnum.None;
            }
        }

        /// <summary>
        /// Maps a device platform to its 5MP encoder value. Cpp4 reaches its highest value here;
        /// the UHD and 12MP mappers return the same Cpp4HD5MpV2 for it.
        /// </summary>
        private static EncoderPlatformEnum ConvertToHd5Mp(DevicePlatformEnum devicePlatform)
        {
            switch (devicePlatform)
            {
                case DevicePlatformEnum.Cpp3:
                case DevicePlatformEnum.CppEnc:
                    return EncoderPlatformEnum.Cpp3HD1080p30V2;
                case DevicePlatformEnum.Cpp4:
                    // The Cpp4 member is spelled HD5Mp, while the other platforms use HD5MP. These
                    // are distinct enum names and must be matched exactly.
                    return EncoderPlatformEnum.Cpp4HD5MpV2;
                case DevicePlatformEnum.Cpp5:
                    return EncoderPlatformEnum.Cpp5SDV2;
                case DevicePlatformEnum.Cpp6:
                    return EncoderPlatformEnum.Cpp6HD5MPV2;
                case DevicePlatformEnum.Cpp7:
                    return EncoderPlatformEnum.Cpp7HD5MPV2;
                case DevicePlatformEnum.Cpp73:
                    return EncoderPlatformEnum.Cpp73HD5MPV2;
                case DevicePlatformEnum.Cpp13:
                case DevicePlatformEnum.Cpp14dot1:
                case DevicePlatformEnum.Cpp14dot2:
                case DevicePlatformEnum.Cpp14m:
                case DevicePlatformEnum.Cpp14dot2dotSMARC:
                case DevicePlatformEnum.Cpp14dot3:
                    return EncoderPlatformEnum.Cpp13And14xHD5MPV2;
                default:
                    return EncoderPlatformEnum.None;
            }
        }

        /// <summary>
        /// Maps a device platform to its UHD encoder value. Only Cpp6, Cpp7, Cpp73 and the Cpp13
        /// and Cpp14 family have a UHD member; Cpp3, CppEnc, Cpp4 and Cpp5 get their highest
        /// lower-tier value.
        /// </summary>
        private static EncoderPlatformEnum ConvertToUhd(DevicePlatformEnum devicePlatform)
        {
            switch (devicePlatform)
            {
                case DevicePlatformEnum.Cpp3:
                case DevicePlatformEnum.CppEnc:
                    return EncoderPlatformEnum.Cpp3HD1080p30V2;
                case DevicePlatformEnum.Cpp4:
                    return EncoderPlatformEnum.Cpp4HD5MpV2;
                case DevicePlatformEnum.Cpp5:
                    return EncoderPlatformEnum.Cpp5SDV2;
                case DevicePlatformEnum.Cpp6:
                    return EncoderPlatformEnum.Cpp6UHDV2;
                case DevicePlatformEnum.Cpp7:
                    return EncoderPlatformEnum.Cpp7UHDV2;
                case DevicePlatformEnum.Cpp73:
                    return EncoderPlatformEnum.Cpp73UHDV2;
                case DevicePlatformEnum.Cpp13:
                case DevicePlatformEnum.Cpp14dot1:
                case DevicePlatformEnum.Cpp14dot2:
                case DevicePlatformEnum.Cpp14m:
                case DevicePlatformEnum.Cpp14dot2dotSMARC:
                case DevicePlatformEnum.Cpp14dot3:
                    return EncoderPlatformEnum.Cpp13And14xUHDV2;
                default:
                    return EncoderPlatformEnum.None;
            }
        }

        /// <summary>
        /// Maps a device platform to its 12MP encoder value, with the same lower-tier values for
        /// Cpp3, CppEnc, Cpp4 and Cpp5 as the UHD mapper.
        /// </summary>
        private static EncoderPlatformEnum ConvertTo12Mp(DevicePlatformEnum devicePlatform)
        {
            switch (devicePlatform)
            {
                case DevicePlatformEnum.Cpp3:
                case DevicePlatformEnum.CppEnc:
                    return EncoderPlatformEnum.Cpp3HD1080p30V2;
                case DevicePlatformEnum.Cpp4:
                    return EncoderPlatformEnum.Cpp4HD5MpV2;
                case DevicePlatformEnum.Cpp5:
                    return EncoderPlatformEnum.Cpp5SDV2;
                case DevicePlatformEnum.Cpp6:
                    return EncoderPlatformEnum.Cpp6HD12MPV2;
                case DevicePlatformEnum.Cpp7:
                    return EncoderPlatformEnum.Cpp7HD12MPV2;
                case DevicePlatformEnum.Cpp73:
                    return EncoderPlatformEnum.Cpp73HD12MPV2;
                case DevicePlatformEnum.Cpp13:
                case DevicePlatformEnum.Cpp14dot1:
                case DevicePlatformEnum.Cpp14dot2:
                case DevicePlatformEnum.Cpp14m:
                case DevicePlatformEnum.Cpp14dot2dotSMARC:
                case DevicePlatformEnum.Cpp14dot3:
                    return EncoderPlatformEnum.Cpp13And14xHD12MPV2;
                default:
                    return EncoderPlatformEnum.None;
            }
        }

        /// <summary>
        /// Gives the value used when the codec-profile overload finds no matching profile. It
        /// matches the SD mapper for Cpp3, CppEnc and Cpp4 to Cpp7.
        /// </summary>
        private static EncoderPlatformEnum ConvertToUnknown(DevicePlatformEnum devicePlatform)
        {
            switch (devicePlatform)
            {
                case DevicePlatformEnum.Cpp3:
                case DevicePlatformEnum.CppEnc:
                    return EncoderPlatformEnum.Cpp3SDV2;
                case DevicePlatformEnum.Cpp4:
                    return EncoderPlatformEnum.Cpp4SDV2;
                case DevicePlatformEnum.Cpp5:
                    return EncoderPlatformEnum.Cpp5SDV2;
                case DevicePlatformEnum.Cpp6:
                    return EncoderPlatformEnum.Cpp6SDV2;
                case DevicePlatformEnum.Cpp7:
                    return EncoderPlatformEnum.Cpp7SDV2;
                // Unlike the SD mapper, this groups Cpp73 with the Cpp13 and Cpp14 variants, and
                // all of them return Cpp73SDV2 rather than Cpp13And14xSDV2 for the latter.
                case DevicePlatformEnum.Cpp73:
                case DevicePlatformEnum.Cpp13:
                case DevicePlatformEnum.Cpp14dot1:
                case DevicePlatformEnum.Cpp14dot2:
                case DevicePlatformEnum.Cpp14m:
                case DevicePlatformEnum.Cpp14dot2dotSMARC:
                case DevicePlatformEnum.Cpp14dot3:
                    return EncoderPlatformEnum.Cpp73SDV2;
                default:
                    return EncoderPlatformEnum.None;
            }
        }
    }
}
