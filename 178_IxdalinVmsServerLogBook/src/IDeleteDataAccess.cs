/*
 * Operations that shrink the logbook: delete the oldest entries, optionally inside a caller's
 * transaction, delete entries older than a time, and report fullness.
 */
namespace Ixdalin.Vms.Server.LogBook
{
    using System.Data.SqlClient;

    internal interface IDeleteDataAccess : IDataAccess
    {
        int DeleteOldEntries(int deleteCount, SqlTransaction transaction);

        int DeleteOldEntries(int deleteCount);

        long DeleteExpiredEntries(System.DateTime creationTimeUtc, int maxDeleteCount);

        bool IsFull(out bool isNearlyfull, out bool isErrorFull, out double freeSpaceMb);
    }
}
