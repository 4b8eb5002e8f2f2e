using System.Data;
using System.Data.SqlClient;

namespace Ixdalin.Vms.Server.LogBook.DataLayer.DAOs
{
    /// <summary>
    /// Helper class to insert the given data table to the given sql table.
    /// </summary>
    internal class BulkInserter
    {
        /// <summary>
        /// The name of the table that the data should be inserted to.
        /// </summary>
        private readonly string tableName;

        /// <summary>
        /// Initializes a new instance of the <see cref="BulkInserter"/> class.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        public BulkInserter(string tableName)
        {
            this.tableName = tableName;
        }

        /// <summary>
        /// Inserts the specified table.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="con">The Sql connection.</param>
        /// <param name="tx">The Sql transaction.</param>
        /// <param name="commandTimeout">The command timeout.</param>
        /// <returns>The number of rows inserted.</returns>
        public int Insert(DataTable table, SqlConnection con, SqlTransaction tx, int commandTimeout)
        {
            // An empty table skips the bulk copy and does not open a SqlBulkCopy at all.
            int cnt = table.Rows.Count;
            if (cnt > 0)
            {
                // FireTriggers is needed because bulk copy does not fire insert triggers by
                // default; the table triggers run only with this option.
                using (var bulk = new SqlBulkCopy(con, SqlBulkCopyOptions.FireTriggers, tx))
                {
                    bulk.BulkCopyTimeout = commandTimeout;
                    bulk.DestinationTableName = this.tableName;
                    // Set to the row count, so SqlRowsCopied would fire at most once, after the
                    // last row.
                    bulk.NotifyAfter = cnt;
                    bulk.WriteToServer(table);
                    bulk.Close();
                }
            }
            // Returns the number of rows handed over, not a count confirmed by the server.
            return cnt;
        }
    }
}
