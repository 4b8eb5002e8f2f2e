/*
 * Gives row-by-row access to a query's SqlDataReader: Read advances it, and Current, a DbRow bound
 * to the same reader, reads the columns of whichever row is current. DbConnection closes its
 * previous reader before each new Query or QueryDataTable, so a DbReader is usable only until the
 * connection's next such call.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

namespace Ixdalin.Db
{
    public class DbReader: IEnumerable
	{
		/// <summary>
		/// It is created once and reused for every row, so it never holds its own copy of row data.
		/// </summary>
		public readonly DbRow Current;
        private SqlDataReader reader;

        internal DbReader(SqlDataReader r)
		{
            this.reader = r;
			Current = new DbRow(r);
		}

		public IEnumerator GetEnumerator()
		{
			return new DbReaderEnumerator(this);
		}

		public bool Read()
		{
            return this.reader.Read();
		}
	}

	public class DbRow
	{
        private SqlDataReader reader;

        internal DbRow(SqlDataReader reader)
		{
            this.reader = reader;
		}

        public bool IsNull(string column)
        {
            return reader.IsDBNull(reader.GetOrdinal(column));
        }

        /// <summary>
        /// Each accessor looks up the column by name and returns a default for NULL (null, 0, '\0'
        /// or false depending on the type); otherwise it converts the stored value with Convert.
        /// </summary>
        public string AsString(string column)
        {
            int i = reader.GetOrdinal(column);
            if (reader.IsDBNull(i))
                return null;
            return Convert.ToString(reader.GetValue(i));
        }

        public int AsInt(string column)
        {
            int i = reader.GetOrdinal(column);
            if (reader.IsDBNull(i))
                return 0;
            return Convert.ToInt32(reader.GetValue(i));
        }

        public long AsLong(string column)
        {
            int i = reader.GetOrdinal(column);
            if (reader.IsDBNull(i))
                return 0;
            return Convert.ToInt64(reader.GetValue(i));
        }

        /// <summary>
        /// A NULL column yields zero through AsLong, so the resulting DbId reports IsNull.
        /// </summary>
        public DbId AsDbId(string column)
        {
            return new DbId(AsLong(column));
        }

        public double AsDouble(string column)
        {
            int i = reader.GetOrdinal(column);
            if (reader.IsDBNull(i))
                return 0;
            return Convert.ToDouble(reader.GetValue(i));
        }

        public char AsChar(string column)
        {
            int i = reader.GetOrdinal(column);
            if (reader.IsDBNull(i))
                return '\0';
            return Convert.ToChar(reader.GetValue(i));
        }

        public bool AsBool(string column)
        {
            int i = reader.GetOrdinal(column);
            if (reader.IsDBNull(i))
                return false;
            return Convert.ToBoolean(reader.GetValue(i));
        }
    }
}
