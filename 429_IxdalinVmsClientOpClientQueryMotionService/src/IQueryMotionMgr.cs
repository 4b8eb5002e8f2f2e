namespace Ixdalin.Vms.Client.OpClient.QueryMotionService
{
    using System;
    using System.Collections.Generic;

    using Ixdalin.Vms.Dvs.Api;

    /// <summary>Gives the motion query of an archive.</summary>
    public interface IQueryMotionMgr
    {
        IQueryMotion GetQuery(ArchiveInfo archiveInfo);
    }

    /// <summary>A search of an archive for motion in the cells of a mask; raises <see cref="Complete"/> when done.</summary>
    public interface IQueryMotion
    {
        event EventHandler Complete;

        void InitQuery(DateTime from, DateTime to, bool[] mask);

        void StartQuery();

        void StopQuery();

        IEnumerable<MotionQueryResult> GetResults();
    }

    /// <summary>A span with motion.</summary>
    public class MotionQueryResult
    {
        public MotionQueryResult(DateTime startTime, DateTime endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
        }

        public DateTime StartTime { get; }

        public DateTime EndTime { get; }
    }
}
