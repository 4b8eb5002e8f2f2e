using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.IO;

using Ixdalin.Diagnostics;
using log4net;

namespace Ixdalin.Db
{
    /// <summary>
    /// Wraps one SqlConnection and one reusable SqlCommand; every statement runs on that command,
    /// so calls must not overlap and the instance is not meant for concurrent use.
    /// </summary>
    public sealed class DbConnection : IDisposable
    {

        #region Attributes
        /// <summary>
        /// Ten minutes, applied to the shared command at creation; CommandTimeout can change it for
        /// all later statements.
        /// </summary>
        private const int DefaultCommandTimeoutSeconds = 600;

        private SqlCommand _innerCommand;
        private SqlConnection _innerConnection;
        bool isTransactionActive = false;
        private SqlDataReader _innerReader;

        private SqlDataReader Reader
        {
            get => _innerReader;
            set => _innerReader = value;
        }

        public string Database { get; private set; }

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Opens the connection immediately, so construction fails with the connection exception if
        /// the server or catalog is unreachable.
        /// </summary>
        public DbConnection(string connectionString)
        {
            Connection = new SqlConnection(connectionString);
            Command = CreateCommand(Connection);
            OpenConnection();
            // Records the catalog actually selected after opening, which UseDatabase() later
            // switches back to.
            Database = Connection.Database;
        }

        private static String ConnectionString(string instance, string database)
        {
            // Uses Windows authentication; instance and database are concatenated without
            // escaping, so they must not contain ';' or other connection string syntax.
            return "packet size=4096;integrated security=SSPI;data source=" + instance + ";persist security info=False;initial catalog=" + database;
        }
        public static DbConnection NewMasterConnection(string instance)
        {
            string cnstr = ConnectionString(instance, "master");
            return new DbConnection(cnstr);
        }

        /// <summary>
        /// Brackets a name for T-SQL and doubles any ']' inside it, e.g. a]b becomes [a]]b]; null
        /// gives [].
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Single-quotes a string literal and doubles embedded quotes, e.g. O'Hara becomes
        /// 'O''Hara'; null gives ''.
        /// </summary>
        private static string QuoteLiteral(string value)
        {
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }

        /// <summary>
        /// Runs BACKUP DATABASE on its own master connection, so it does not depend on or disturb
        /// any open DbConnection; errors are logged and rethrown.
        /// </summary>
        public static void Backup(string instance, string database, string backup)
        {
            Trace.Verbose("Sql", string.Format("Backup instance {0} database {1} backup {2} ", instance, database, backup));
            try
            {
                string sql = "backup database " + QuoteIdentifier(database) + " to disk = " + QuoteLiteral(backup);
                using (DbConnection db = NewMasterConnection(instance))
                {
                    db.Execute(sql);
                }
            }
            catch (SqlException ex)
            {
                Trace.Error("Sql", ex);
                throw;
            }
            catch (Exception ex)
            {
                Trace.Error("Sql", ex);
                throw;
            }
        }

        public static void Restore(string instance, string database, string folder, string backup)
        {
            Trace.Verbose("Sql", string.Format("Restore instance {0} database {1} backup {2} ", instance, database, backup));
            try
            {
                // A null folder is not equal to the empty string, so it yields a path starting
                // with a backslash rather than the fixed default.
                string path = (folder != string.Empty) ? folder + "\\" + database : "d:\\bvmsdatabases\\" + database;
                string mdf = path + ".mdf";
                string ldf = path + ".ldf";
                // The logical file names 'data' and 'log' must match those stored in the backup
                // set, or the restore fails.
                string sql = "restore database " + QuoteIdentifier(database) + " from disk = " + QuoteLiteral(backup) +
                        " with move 'data' to " + QuoteLiteral(mdf) +
                        ", move 'log' to " + QuoteLiteral(ldf);
                using (DbConnection db = NewMasterConnection(instance))
                {
                    db.Execute(sql);
                }
            }
            catch (SqlException ex)
            {
                Trace.Error("Sql", ex);
                throw;
            }
            catch (Exception ex)
            {
                Trace.Error("Sql", ex);
                throw;
            }
        }
        #endregion

        #region Properties
        private SqlCommand Command { get => _innerCommand; set => _innerCommand = value; }

        #endregion

        #region Public methods
        public void Close()
        {
            Connection.Close();
        }
        private SqlConnection Connection { get =>_innerConnection;  set => _innerConnection = value; }

        public int CommandTimeout
        {
            get { return Command.CommandTimeout; }
            set { Command.CommandTimeout = value; }
        }

        /// <summary>
        /// The flag is set before the statement runs, so it stays true if "begin transaction"
        /// itself throws.
        /// </summary>
        public void BeginTransaction()
        {
            isTransactionActive = true;
            Execute("begin transaction");
        }

        public void Commit()
        {
            // The flag is cleared only after the commit succeeds; on failure it stays true and the
            // caller must roll back.
            Execute("commit");
            isTransactionActive = false;
        }

        public void Rollback()
        {
            Execute("rollback");
            isTransactionActive = false;
        }

        /// <summary>
        ///  Executes a SQL statement and returns the number of rows affected.
        /// </summary>
        /// <returns>the number of rows affected</returns>
        public int Execute(string sql)
        {
            try
            {
                Command.CommandText = sql;
                Trace.Verbose("Sql", sql);
                return Command.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                Trace.Error("Sql", ex);
                throw;
            }
        }

        /// <summary>
        /// Executes SQL statements separated by GO lines.
        /// Does not commit anything, so use transactions if you want the
        /// whole thing to be either completed or not at all.
        /// The SQL statements can have format string parameters ({0}, etc.)
        /// </summary>
        public void ExecuteBatch(TextReader reader, params object[] args)
        {
            // Kept outside the try so the catch can attach the batch that was being executed when
            // the error happened.
            string sql = string.Empty;
            try
            {
                StringBuilder sb = new StringBuilder(4096);

                string s;
                do
                {
                    s = reader.ReadLine();
                    // A null line means end of input and flushes the last batch; any trimmed line
                    // that is GO, case-insensitive, alone or followed by whitespace or a comment,
                    // ends a batch, including lines such as "GO 5".
                    if (s == null
                        || IsBatchSeparator(s)) // command separator
                    {
                        if (sb.Length > 0) // only execute something
                        {
                            // Each batch is passed through string.Format, so literal braces in the
                            // script must be doubled ({{ and }}) or formatting throws a
                            // FormatException that is not caught here.
                            sql = string.Format(System.Globalization.CultureInfo.InvariantCulture, sb.ToString(), args);
                            Command.CommandText = sql;
                            Trace.Verbose("Sql", Command.CommandText);
                            Command.ExecuteNonQuery();
                            sb = new StringBuilder(4096);
                        }
                    }
                    else if (!s.StartsWith("--")) // sql comment
                    {
                        sb.Append(s);
                        sb.Append(Environment.NewLine);
                    }
                }
                while (s != null);
            }
            catch(SqlException ex)
            {
                // Overwrites rather than adds because Data.Add throws when the key already exists.
                if (ex.Data.Contains("SQLSourceScript"))
                {
                    ex.Data["SQLSourceScript"] = sql;
                }
                else
                {
                    ex.Data.Add(key: "SQLSourceScript", value: sql);
                }
                Trace.Error("Sql", ex);
                // Rollback is done by caller
                throw;
            }
        }

        /// <summary>
        /// Make the session use the defined database name.
        ///  This overrides any explicit selection in queries.
        /// </summary>
        public void UseDatabase()
        {
            try
            {
                // Switches back to the stored Database name, undoing an earlier UseMaster or a USE
                // inside a script.
                Connection.ChangeDatabase(Database);
            }
            catch (SqlException ex)
            {
                Trace.Error("Sql", ex);
                throw;
            }
        }

        /// <summary>
        /// Change the database used by the session.
        /// </summary>
        public void UseDatabase(string databaseName)
        {
            // Stored before switching, so if the switch fails Database already holds the new name.
            Database = databaseName;
            UseDatabase();
        }

        ///<summary>
        /// Make commands execute without a database.
        ///</summary>
        public void UseMaster()
        {
            // Does not change the Database property, so UseDatabase() can return to it later.
            Connection.ChangeDatabase("master");
        }

        /// <summary>
        /// Executes a SQL query and returns a DbReader 
        /// through which the query results can be accessed.
        /// </summary>
        /// <returns>a DbReader giving access to the query resulting records</returns>
        public DbReader Query(string sql)
        {
            try
            {
                // Only one open reader is allowed per connection, so the previous one is closed
                // before the shared command runs again.
                if (Reader != null)
                    Reader.Close();

                Trace.Verbose("Sql", sql);
                Command.CommandText = sql;
                // The returned DbReader reads this same reader; the next Query or QueryDataTable
                // call closes it, so results must be consumed first.
                Reader = Command.ExecuteReader(CommandBehavior.SingleResult);
                return new DbReader(Reader);
            }
            catch (SqlException ex)
            {
                Trace.Error("Sql", ex);
                throw;
            }
        }

        /// <summary>
        /// Executes a SQL query expected to return a single row 
        /// containing a single column which is returned as an int.
        /// Example query: "select count(*) from table1".
        /// </summary>
        /// <returns>the resulting int value</returns>
        public int QueryAsInt(string sql)
        {
            try
            {
                Command.CommandText = sql;
                // Convert.ToInt32 turns a null result (no rows) into 0, and throws on DBNull.
                return Convert.ToInt32(Command.ExecuteScalar());
            }
            catch (SqlException ex)
            {
                Trace.Error("Sql", ex);
                throw;
            }
        }

        /// <summary>
        /// Executes a SQL query expected to return a single row 
        /// containing a single column which is returned as a DateTime.
        /// Example query: "select today() - 1".
        /// </summary>
        /// <returns>the resulting DateTime value</returns>
        public DateTime QueryAsDateTime(string sql)
        {
            try
            {
                Command.CommandText = sql;
                return Convert.ToDateTime(Command.ExecuteScalar());
            }
            catch (SqlException ex)
            {
                Trace.Error("Sql", ex);
                throw;
            }
        }

        /// <summary>
        /// Executes a SQL query expected to return a single row 
        /// containing a single column which is returned as a string.
        /// Example query: "select name from table1 where id = value1".
        /// </summary>
        /// <returns>the resulting string value</returns>
        public string QueryAsString(string sql)
        {
            try
            {
                Command.CommandText = sql;
                // A null result (no rows) gives an empty string.
                return Convert.ToString(Command.ExecuteScalar());
            }
            catch (SqlException ex)
            {
                Trace.Error("Sql", ex);
                throw;
            }
        }

        ///<summary>
        /// Executes a SQL query and returns a DataTable containing the queries results
        ///</summary>
        public DataTable QueryDataTable(string sql)
        {
            try
            {
                if (Reader != null)
                    Reader.Close();

                Trace.Verbose("Sql", sql);
                Command.CommandText = sql;
                // KeyInfo makes the schema table carry key column information; only column name
                // and data type are used here.
                Reader = Command.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.KeyInfo);
                DataTable scheme = Reader.GetSchemaTable();

                DataTable t = new DataTable();
                foreach (DataRow r in scheme.Rows)
                    t.Columns.Add(r["ColumnName"].ToString(), (Type)r["DataType"]);

                // One buffer is reused for every row; DataRowCollection.Add copies the values into
                // the new row, so reuse is fine.
                object[] data = new object[t.Columns.Count];
                while (Reader.Read())
                {
                    Reader.GetValues(data);
                    t.Rows.Add(data);
                }
                Reader.Close();
                Reader = null;
                return t;
            }
            catch (SqlException ex)
            {
                Trace.Error("Sql", ex);
                throw;
            }
        }

        public string ToSql(string s)
        {
            return DbFormatter.ToSql(s);
        }

        public string ToSql(object o)
        {
            return DbFormatter.ToSql(o);
        }

        ///<summary>
        /// Disable Constraint
        ///</summary>
        public void DisableConstraints(string table)
        {
            // The table name is inserted as given, so a name needing brackets must be passed
            // already quoted.
            Execute("alter table " + table + " nocheck constraint all");
        }

        ///<summary>
        /// Enable Constraint
        ///</summary>
        public void EnableConstraints(string table)
        {
            Execute("alter table " + table + " check constraint all");
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes the command before closing the reader; a reader still open is closed on the
        /// following lines before the connection.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            // Disconnect
            if (Command != null)
            {
                Command.Dispose();
                Command = null;
            }
            if (Reader != null)
            {
                Reader.Close();
                Reader = null;
            }
            if (Connection != null)
            {
                Connection.Close();
                Connection.Dispose();
                Connection = null;
            }
        }
        #endregion

        private void OpenConnection()
        {
            try
            {
                Connection.Open();
            }
            catch (Exception x)
            {
                logger.Error(x);
                throw;
            }
        }

        private static SqlCommand CreateCommand(SqlConnection connection)
        {
            SqlCommand command = connection.CreateCommand();
            command.CommandTimeout = DefaultCommandTimeoutSeconds;
            return command;
        }

        private static bool IsBatchSeparator(string line)
        {
            string t = line.Trim().ToUpper();
            return t == "GO"
                || (t.StartsWith("GO") && (char.IsWhiteSpace(t[2]) || t.Substring(2).StartsWith("--")));
        }
        private static readonly ILog logger = LogManager.GetLogger(typeof(DbConnection));
    }
}
