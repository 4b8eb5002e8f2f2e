/*
 * Collects column values one at a time and renders them as a single insert statement, which
 * Execute runs on either the stored connection or one passed in. Values are formatted through
 * DbFormatter, and Reset or ClearValues lets one instance build several statements in turn.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Text;

namespace Ixdalin.Db
{
	/// <summary>
	/// Utiliy to build a parameterized insert statement
	/// </summary>
	public class DbInserter
	{
		public DbInserter(string table)
		{
			this.table = table;
            values = new ListDictionary();
		}
        
		public DbInserter(DbConnection db, string table)
		{
            this.db = db;
            this.table = table;
            values = new ListDictionary();
		}

        public DbConnection DbConnection
        {
            get { return db; }
            set { db = value; }
        }

        public void ClearValues()
        {
            values.Clear();
        }

        public void Reset(string table)
        {
            ClearValues();
            this.table = table;
        }

        public object this[string column]
        {
            set 
            {
                // Keys are lowercased, so setting Name and then NAME keeps one column with the
                // later value.
                values[column.ToLower()] = value;
            }
        }

        public override string ToString()
        {
            StringBuilder sqlColumns = new StringBuilder(256);
            StringBuilder sqlValues = new StringBuilder(1024);

            // Columns and values come from the same enumeration, so their positions always match.
            foreach (DictionaryEntry e in values)
            {
                sqlColumns.Append(e.Key.ToString());
                sqlColumns.Append(',');
                DbFormatter.AppendDbValue(sqlValues, e.Value);
                sqlValues.Append(',');
            }
            // Drops the trailing comma; at least one value must be set, because otherwise the
            // removal index is -1.
            sqlColumns.Remove(sqlColumns.Length-1, 1);
            sqlValues.Remove(sqlValues.Length-1, 1);
            return DbFormatter.InsertStatement(table, sqlColumns.ToString(), sqlValues.ToString());
        }

        public void Execute()
        {
            db.Execute(ToString());
        }

        public void Execute(DbConnection db)
        {
            db.Execute(ToString());
        }

        private DbConnection db;
        private string table;
        private ListDictionary values;
	}
}
