/*
 * Classifies track ids by bit masks: -1 is neither, a zero 0xF0000 field means primary, and bit
 * 0x20000 means secondary.
 */
namespace Ixdalin.Vms.Backend.AdditionalData.SearchAdapter
{
    internal static class VsdkUtility
    {
        public static bool IsSecondaryTrack(int trackId)
        {
            return trackId != -1 && (trackId & 0x20000) == 0x20000;
        }

        public static bool IsPrimaryTrack(int trackId)
        {
            return trackId != -1 && (trackId & 0xF0000) == 0;
        }
    }
}
