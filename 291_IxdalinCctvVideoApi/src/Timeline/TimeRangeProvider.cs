namespace Ixdalin.Cctv.VideoApi.Timeline
{
    /// <summary>Gives the time range a timeline shows.</summary>
    public interface ITimeRangeProvider
    {
    }
}
