/*
 * Starts read-committed transactions, opening the connection first when needed, and commits or
 * rolls them back on request.
 */
namespace Ixdalin.Vms.Server.LogBook.DataLayer.DAOs
{
    using System.Data;
    using System.Data.SqlClient;

    internal class TransactionProvider : ITransactionProvider
    {
        public SqlTransaction Create(SqlConnection con)
        {
            // Only a connection that is not open gets opened, so callers may pass either an open
            // or a closed one.
            if (con.State != ConnectionState.Open)
            {
                con.Open();
            }

            return con.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        public void OnSuccess(SqlTransaction tx)
        {
            tx.Commit();
        }

        public void OnFailure(SqlTransaction tx)
        {
            tx.Rollback();
        }
    }
}
