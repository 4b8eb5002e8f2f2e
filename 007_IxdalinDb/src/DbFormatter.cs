/*
 * Turns .NET values into SQL literal text appended to a StringBuilder, and assembles an insert
 * statement from ready-made table, column and value text. AppendDbValue is the one conversion
 * path: ToSql wraps it for a single value, and the inserter classes call it once per value before
 * passing the joined list to InsertStatement.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace Ixdalin.Db
{
    /// <summary>
    /// Utility for formatting values to SQL
    /// </summary>
    class DbFormatter
    {
        /// <summary>
        /// The type tests run in order with null first, so a null of any type becomes the keyword
        /// NULL.
        /// </summary>
        public static void AppendDbValue(StringBuilder sb, object o)
        {
            if (o == null)
            {
                sb.Append("NULL");
                return;
            }

            // Strings are quoted and each single quote is doubled, so O'Brien is written as
            // 'O''Brien'.
            if (o is string s)
            {
                sb.Append('\'');
                string t = s;
                for (int i = 0; i < t.Length; i++)
                {
                    char c = t[i];
                    if (c == '\'')
                        sb.Append("''");
                    else
                        sb.Append(c);
                }
                sb.Append('\'');
                return;
            }

            // Enums are written as their integer value, not their name.
            if (o is Enum)
            {
                sb.Append((int)o);
                return;
            }

            if (o is DateTime)
            {
                Debugger.Break();
                Ixdalin.Diagnostics.Trace.Warning("DateTime building not yet implemented or tested");
                sb.Append('\'');
                sb.AppendFormat(((DateTime)o).ToString("yyyyMMddHHmmss"));
                sb.Append('\'');
                return;
            }

            // Formattable values are written with the invariant culture, e.g. a double always uses
            // a period; anything else uses StringBuilder's default formatting.
            if (o is IFormattable f)
                sb.Append(f.ToString(null, System.Globalization.CultureInfo.InvariantCulture));
            else
                sb.Append(o);
        }

        public static string ToSql(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length + 16);
            AppendDbValue(sb, s);
            return sb.ToString();
        }

        public static string ToSql(object o)
        {
            StringBuilder sb = new StringBuilder();
            AppendDbValue(sb, o);
            return sb.ToString();
        }

        /// <summary>
        /// The pieces are concatenated without checks or quoting, so the table and columns must
        /// already be valid SQL; for t, a,b and 1,'x' the result is insert into t (a,b) values
        /// (1,'x').
        /// </summary>
        public static string InsertStatement(string table, string columns, string values)
        {
            StringBuilder sb = new StringBuilder(2048);
            sb.Append("insert into ");
            sb.Append(table);
            sb.Append(" (");
            sb.Append(columns);
            sb.Append(") values (");
            sb.Append(values);
            sb.Append(')');
            return sb.ToString();
        }
    }
}
