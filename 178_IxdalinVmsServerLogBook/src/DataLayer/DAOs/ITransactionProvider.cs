/*
 * Abstracts starting a SQL transaction on a connection and ending it by commit on success or
 * rollback on failure.
 */
namespace Ixdalin.Vms.Server.LogBook.DataLayer.DAOs
{
    using System.Data.SqlClient;

    internal interface ITransactionProvider
    {
        SqlTransaction Create(SqlConnection con);

        void OnSuccess(SqlTransaction tx);

        void OnFailure(SqlTransaction tx);
    }
}
