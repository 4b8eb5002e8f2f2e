/*
 * Enumerates video codec profiles as fixed integer codes, from None at zero through ten.
 */
namespace ObjectRepository.Packages.Vms
{
	public enum VcsVideoCodecProfile
	{
		None = 0,
		H263 = 1,
		H264Baseline = 2,
		H264BaselinePlus = 3,
		H264Main = 4,
		H264MainLowLatency = 5,
		HD720p25 = 6,
		HD720p50 = 7,
		HD1080p25 = 8,
		HD1080p50 = 9,
		CopyFromStream1 = 10
	}

}
