using System.Linq;

using Ixdalin.Cctv.VideoApi.Search.Engine;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.ImageService;

namespace Ixdalin.Vms.Frontend.OpClient.ForensicSearch.ViewModels
{
    /// <summary>
    /// Exported and DiBos archives are searched by the motion query of their archive, with a cell mask as configuration.
    /// </summary>
    internal static class ExportHandler
    {
        public static bool IsExportOrDiBos(IPlaybackVideoCameoContent content)
        {
            return content is IDibosArchiveCompatibleCameoContent;
        }

        /// <summary>Motion anywhere in the picture: every cell of the mask set.</summary>
        public static MethodData CreateDefaultConfig(IImageProviderMgr imageProviderMgr, IPlaybackVideoCameoContent content)
        {
            return new MethodData(0, "Motion", Enumerable.Repeat((byte) 0xFF, MaskBytes).ToArray());
        }

        /// <summary>One bit a cell, lowest bit first.</summary>
        public static bool[] DecodeMask(byte[] mask)
        {
            return Enumerable.Range(0, mask.Length * 8).Select(i => (mask[i / 8] & (1 << (i % 8))) != 0).ToArray();
        }

        private const int MaskBytes = 22 * 18 / 8;
    }
}
