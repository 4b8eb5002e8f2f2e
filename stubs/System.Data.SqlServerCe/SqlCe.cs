// Stand-in for SQL Server Compact's ADO.NET provider (System.Data.SqlServerCe): the members 023's RecordingInfoGateway
// calls, on an SQLite file through Microsoft.Data.Sqlite. SQL Server Compact forms SQLite lacks are translated when a
// command runs: TOP (n), IDENTITY columns, Information_Schema.Tables; values are typed back by the declared column
// types (UNIQUEIDENTIFIER, DATETIME, TINYINT, INT) as SQL Server Compact returns them.
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    internal static class SqlCeStandIn
    {
        internal const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss.fffffff";

        static SqlCeStandIn()
        {
            SQLitePCL.Batteries_V2.Init();
        }

        internal static void Init()
        {
        }

        /// <summary>The file of "Data Source='...'; ..." with the path's separators of this system.</summary>
        internal static string DataSource(string connectionString)
        {
            Match match = Regex.Match(connectionString ?? string.Empty, @"Data Source\s*=\s*(?:'([^']*)'|([^;]*))", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                throw new ArgumentException("The connection string names no Data Source.", nameof(connectionString));
            }

            string path = match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value.Trim();
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>SQL Server Compact's forms in SQLite's: TOP (n) as LIMIT, IDENTITY as INTEGER, the schema view.</summary>
        internal static string Translate(string sql, out string identityTable, out string identityColumn)
        {
            identityTable = identityColumn = null;
            Match top = Regex.Match(sql, @"^\s*SELECT\s+TOP\s*\(([^)]*)\)", RegexOptions.IgnoreCase);
            if (top.Success)
            {
                sql = sql.Substring(0, top.Index) + "SELECT" + sql.Substring(top.Index + top.Length) + " LIMIT " + top.Groups[1].Value;
            }

            sql = Regex.Replace(sql, @"Information_Schema\.Tables", "(SELECT 'TABLE' AS TABLE_TYPE, name AS TABLE_NAME FROM sqlite_master WHERE type = 'table')", RegexOptions.IgnoreCase);

            // The seed and step in IDENTITY(seed, step) are dropped. The column is filled from the
            // row id by the trigger that ExecuteNonQuery adds, so the numbers follow SQLite's row
            // ids rather than the declared seed and increment.
            Match identity = Regex.Match(sql, @"(\w+)\s+(?:BIG)?INT\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)\s+NOT\s+NULL", RegexOptions.IgnoreCase);
            if (identity.Success)
            {
                identityColumn = identity.Groups[1].Value;
                identityTable = Regex.Match(sql, @"CREATE\s+TABLE\s+(\w+)", RegexOptions.IgnoreCase).Groups[1].Value;
                sql = sql.Substring(0, identity.Index) + identityColumn + " INTEGER" + sql.Substring(identity.Index + identity.Length);
            }

            return sql;
        }

        /// <summary>An SQLite value as SQL Server Compact gives it for the column's declared type.</summary>
        internal static object FromStore(object value, string declaredType)
        {
            if (value == null || value is DBNull)
            {
                return DBNull.Value;
            }

            switch ((declaredType ?? string.Empty).ToUpperInvariant())
            {
                case "UNIQUEIDENTIFIER":
                    return Guid.Parse((string)value);
                case "DATETIME":
                    return DateTime.ParseExact((string)value, DateTimeFormat, CultureInfo.InvariantCulture);
                case "TINYINT":
                    return Convert.ToByte(value, CultureInfo.InvariantCulture);
                case "INT":
                case "INTEGER":
                    // COUNT(*) and other integer expressions (no declared type) are int in SQL Server Compact.
                    return value is long ? Convert.ToInt32(value, CultureInfo.InvariantCulture) : value;
                default:
                    return value;
            }
        }

        internal static object ToStore(object value)
        {
            var nullable = value as INullable;
            if (value == null || value is DBNull || (nullable != null && nullable.IsNull))
            {
                return DBNull.Value;
            }

            if (value is SqlGuid) return ToStore(((SqlGuid)value).Value);
            if (value is SqlDateTime) return ToStore(((SqlDateTime)value).Value);
            if (value is SqlInt32) return ((SqlInt32)value).Value;
            if (value is SqlByte) return ((SqlByte)value).Value;
            if (value is Guid) return ((Guid)value).ToString();
            if (value is DateTime) return ((DateTime)value).ToString(DateTimeFormat, CultureInfo.InvariantCulture);
            return value;
        }
    }

    public class SqlCeEngine : IDisposable
    {
        private readonly string connectionString;

        public SqlCeEngine(string connectionString)
        {
            SqlCeStandIn.Init();
            this.connectionString = connectionString;
        }

        /// <summary>Creates the empty database file; an existing file is an error, as in SQL Server Compact.</summary>
        public void CreateDatabase()
        {
            string path = SqlCeStandIn.DataSource(connectionString);
            if (File.Exists(path))
            {
                throw new SqlCeException(string.Format(CultureInfo.InvariantCulture, "The database file already exists. [ File name = {0} ]", path));
            }

            using (var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Mode = SqliteOpenMode.ReadWriteCreate }.ToString()))
            {
                connection.Open();
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Only a message and an inner exception are kept, and every SqliteException is passed on with
    /// SQLite's own message. SQL Server Compact's exception also has an Errors collection and a
    /// NativeError code, which this one lacks.
    /// </summary>
    public class SqlCeException : DbException
    {
        public SqlCeException(string message) : base(message)
        {
        }

        public SqlCeException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public sealed class SqlCeConnection : IDisposable
    {
        internal readonly SqliteConnection Inner;

        public SqlCeConnection(string connectionString)
        {
            SqlCeStandIn.Init();
            Inner = new SqliteConnection(new SqliteConnectionStringBuilder
            {
                DataSource = SqlCeStandIn.DataSource(connectionString),
                Mode = SqliteOpenMode.ReadWrite,
                ForeignKeys = true
            }.ToString());
        }

        public ConnectionState State
        {
            get { return Inner.State; }
        }

        public void Open()
        {
            try
            {
                Inner.Open();
            }
            catch (SqliteException e)
            {
                throw new SqlCeException(e.Message, e);
            }
        }

        public SqlCeTransaction BeginTransaction()
        {
            return new SqlCeTransaction(Inner.BeginTransaction());
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    public sealed class SqlCeTransaction : IDisposable
    {
        internal readonly SqliteTransaction Inner;

        internal SqlCeTransaction(SqliteTransaction inner)
        {
            Inner = inner;
        }

        public void Commit()
        {
            Inner.Commit();
        }

        public void Rollback()
        {
            Inner.Rollback();
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    public sealed class SqlCeParameter
    {
        internal SqlCeParameter(string name, SqlDbType type, int size)
        {
            ParameterName = name;
            SqlDbType = type;
            Size = size;
        }

        public string ParameterName { get; private set; }

        public SqlDbType SqlDbType { get; private set; }

        public int Size { get; private set; }

        public object Value { get; set; }
    }

    public sealed class SqlCeParameterCollection
    {
        internal readonly List<SqlCeParameter> Items = new List<SqlCeParameter>();

        public SqlCeParameter Add(string parameterName, SqlDbType type)
        {
            return Add(parameterName, type, 0);
        }

        public SqlCeParameter Add(string parameterName, SqlDbType type, int size)
        {
            var parameter = new SqlCeParameter(parameterName, type, size);
            Items.Add(parameter);
            return parameter;
        }

        public SqlCeParameter this[string parameterName]
        {
            get
            {
                SqlCeParameter parameter = Items.Find(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));
                if (parameter == null)
                {
                    throw new IndexOutOfRangeException(string.Format(CultureInfo.InvariantCulture, "A parameter named '{0}' does not exist.", parameterName));
                }

                return parameter;
            }
        }
    }

    public sealed class SqlCeCommand : IDisposable
    {
        private readonly SqlCeConnection connection;
        private SqlCeDataReader openReader;

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            CommandText = commandText;
            this.connection = connection;
            Parameters = new SqlCeParameterCollection();
        }

        public string CommandText { get; set; }

        public SqlCeTransaction Transaction { get; set; }

        public SqlCeParameterCollection Parameters { get; private set; }

        /// <summary>The command is translated and bound each time it runs, so preparing does nothing.</summary>
        public void Prepare()
        {
        }

        public int ExecuteNonQuery()
        {
            string table, column;
            using (SqliteCommand command = Build(out table, out column))
            {
                int result = Run(command.ExecuteNonQuery);
                if (table != null)
                {
                    // IDENTITY: a row inserted without the column gets its row id there.
                    command.CommandText = string.Format(CultureInfo.InvariantCulture,
                        "CREATE TRIGGER {0}_{1}_Identity AFTER INSERT ON {0} WHEN NEW.{1} IS NULL BEGIN UPDATE {0} SET {1} = NEW.rowid WHERE rowid = NEW.rowid; END", table, column);
                    Run(command.ExecuteNonQuery);
                }

                return result;
            }
        }

        public object ExecuteScalar()
        {
            using (SqlCeDataReader reader = ExecuteReader())
            {
                return reader.Read() ? reader[0] : null;
            }
        }

        public SqlCeDataReader ExecuteReader()
        {
            string table, column;
            SqliteCommand command = Build(out table, out column);
            openReader = new SqlCeDataReader(command, Run(command.ExecuteReader));
            return openReader;
        }

        public void Dispose()
        {
            CloseReader();
        }

        /// <summary>
        /// Each run disposes the reader this command returned last, so a reader kept from an
        /// earlier run can no longer be read, whereas SQL Server Compact leaves it readable.
        /// </summary>
        private SqliteCommand Build(out string identityTable, out string identityColumn)
        {
            // SQL Server Compact runs a command again while its last reader is still open; SQLite does not.
            CloseReader();
            SqliteCommand command = connection.Inner.CreateCommand();
            command.CommandText = SqlCeStandIn.Translate(CommandText, out identityTable, out identityColumn);
            command.Transaction = Transaction == null ? null : Transaction.Inner;
            foreach (SqlCeParameter parameter in Parameters.Items)
            {
                // The SqlDbType and Size given to Add are not used here, so the value is bound as
                // whatever type ToStore gives it. SQL Server Compact converts it to the
                // parameter's declared type.
                command.Parameters.AddWithValue(parameter.ParameterName, SqlCeStandIn.ToStore(parameter.Value));
            }

            return command;
        }

        private void CloseReader()
        {
            if (openReader != null)
            {
                openReader.Dispose();
                openReader = null;
            }
        }

        private static T Run<T>(Func<T> run)
        {
            try
            {
                return run();
            }
            catch (SqliteException e)
            {
                throw new SqlCeException(e.Message, e);
            }
        }
    }

    public sealed class SqlCeDataReader : IDisposable
    {
        private readonly SqliteCommand command;
        private readonly SqliteDataReader reader;

        internal SqlCeDataReader(SqliteCommand command, SqliteDataReader reader)
        {
            this.command = command;
            this.reader = reader;
        }

        public bool Read()
        {
            return reader.Read();
        }

        public object this[int ordinal]
        {
            get { return SqlCeStandIn.FromStore(reader.GetValue(ordinal), reader.GetDataTypeName(ordinal)); }
        }

        public object this[string name]
        {
            get { return this[reader.GetOrdinal(name)]; }
        }

        public void Dispose()
        {
            reader.Dispose();
            command.Dispose();
        }
    }
}
