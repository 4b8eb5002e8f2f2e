using System.Text;

namespace Ixdalin.Db
{
	/// <summary>
	/// Utiliy to build a parameterized insert statement
	/// </summary>
	public class DbBulkInserter
	{
		public DbBulkInserter(DbConnection db, string table, string columns)
		{
            this.db = db;
            this.table = table;
            this.columns = columns;
		}

        public DbBulkInserter(string table, string columns)
        {
            db = null;
            this.table = table;
            this.columns = columns;
        }

        public void Reset(string table, string columns)
        {
            this.table = table;
            this.columns = columns;
        }

        /// <summary>
        /// Values must be escaped string or valid sql parameters (null, 1, ...)
        /// </summary>
        public string ToString(object[] values)
        {
            StringBuilder sqlValues = new StringBuilder(2048);
            
            // Values are formatted in array order and must match the order of the column list.
            foreach (object e in values)
            {
                DbFormatter.AppendDbValue(sqlValues, e);
                sqlValues.Append(',');
            }
            sqlValues.Remove(sqlValues.Length-1, 1);
            return DbFormatter.InsertStatement(table, columns, sqlValues.ToString());
        }

        /// <summary>
        /// Values must be escaped string or valid sql parameters (null, 1, ...)
        /// </summary>
        public void Execute(params object[] values)
        {
            db.Execute(ToString(values));
        }

        /// <summary>
        /// Values must be escaped string or valid sql parameters (null, 1, ...)
        /// </summary>
        public void Execute(DbConnection db, params object[] values)
        {
            db.Execute(ToString(values));
        }

        private DbConnection db;
        private string table;
        private string columns;
	}
}
