/*
 * Lists hardware families as enum members with implicit values counted from zero in declaration
 * order, so None is 0 and Unknown is 1. Inserting or reordering members shifts the number of every
 * later member wherever the values are stored or compared as integers.
 */
namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// The chip set (hardware family) of an encoder or decoder.
    /// </summary>
    public enum ChipSet
    {
        None,
        Unknown,
        TexasInstruments,
        Ambarella,
        AmbarellaHD,
        Trymedia,
        Sahara,
        Vsg,
        VSG,
        VipX,
        VipXm,
        VideoJet7000,
        ImX6Sabrelite,
        ImX6Mxv3,
        DM6437,
        CsMidnight,
        CsMidnightN,
        CsIvaOrHe,
        Arm,
        ArmHd,
        Nvr,
        Flexidome,
        Mp4,
        JpegV,
        E,
        C,
        CPlus,
        Dec,
        ChipSetDm365,
        ChipSetDm368,
        ChipSetTi814X,
        ChipSetSoc505,
        ChipSetSoc521,
        ChipSetSoc670,
    }
}
