// Stand-in for the Jet database reached through System.Data.OleDb (outside code, Windows-only):
// the OleDb classes the program calls, handing its SQL to SQLite (Mono.Data.Sqlite, libsqlite3).
// Only Jet's own forms are rewritten (SELECT TOP n, DELETE * FROM, ORDER BY ID = 1 ,ID = 2), and
// values come back as Jet gives them (integers as Int32, SUM of an integer column as Double, SUM
// of a currency column as Decimal). A missing database file is created from the shipped schema.sql.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection : IDisposable
    {
        internal readonly SqliteConnection Sqlite;
        private readonly string m_Path;

        /// <summary>
        /// Only a single-quoted Data Source is read here. The Provider and any other keys are
        /// ignored, while the real class hands the whole string to the named OLE DB provider.
        /// </summary>
        public OleDbConnection(string connectionString)
        {
            m_Path = Regex.Match(connectionString, @"Data Source\s*=\s*'([^']*)'", RegexOptions.IgnoreCase).Groups[1].Value;
            Sqlite = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = m_Path }.ConnectionString);
        }

        public ConnectionState State { get { return Sqlite.State; } }

        /// <summary>
        /// The real OleDbConnection.Open fails on a database file that does not exist, but here
        /// such a file is created. If running the schema fails, the connection is closed, the
        /// half-made file is deleted and the error is rethrown.
        /// </summary>
        public void Open()
        {
            bool create = !File.Exists(m_Path);
            string schema = create ? File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")) : null;
            Sqlite.Open();
            if (create)
            {
                try
                {
                    using (SqliteCommand cmd = new SqliteCommand(schema, Sqlite)) cmd.ExecuteNonQuery();
                }
                catch
                {
                    Sqlite.Close();
                    File.Delete(m_Path);
                    throw;
                }
            }
        }

        public void Close() { Sqlite.Close(); }

        public void Dispose() { Sqlite.Dispose(); }
    }

    public class OleDbParameter
    {
        public OleDbParameter() { }
        public OleDbParameter(string name, object value) { ParameterName = name; Value = value; }

        private DbType? m_DbType;
        public DbType DbType { get { return m_DbType ?? DbType.Object; } set { m_DbType = value; } }
        public string ParameterName { get; set; }
        public object Value { get; set; }

        internal SqliteParameter ToSqlite()
        {
            SqliteParameter p = new SqliteParameter(ParameterName, Value ?? DBNull.Value);
            if (m_DbType.HasValue) p.DbType = m_DbType.Value;
            return p;
        }
    }

    public class OleDbParameterCollection
    {
        internal readonly List<OleDbParameter> Items = new List<OleDbParameter>();
        public OleDbParameter Add(OleDbParameter p) { Items.Add(p); return p; }
        public OleDbParameter AddWithValue(string name, object value) { return Add(new OleDbParameter(name, value)); }
    }

    public class OleDbCommand
    {
        private readonly string m_Sql;
        private readonly OleDbConnection m_Con;

        public OleDbCommand(string cmdText, OleDbConnection connection) { m_Sql = cmdText; m_Con = connection; }

        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        /// <summary>Jet's own forms in SQLite's words; everything else stays as written.</summary>
        internal static string ToSqlite(string sql)
        {
            sql = Regex.Replace(sql, @"\bDELETE\s+\*\s+FROM\b", "DELETE FROM", RegexOptions.IgnoreCase);
            // Jet's True is -1, so ORDER BY ID = 1 puts the matching row first; SQLite's 1 puts it last.
            Match order = Regex.Match(sql, @"\bORDER\s+BY\b", RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
            if (order.Success)
                sql = sql.Substring(0, order.Index) + Regex.Replace(sql.Substring(order.Index), @"(?<=\bBY|,)\s*(\w+\s*=\s*\d+)\s*(?=,|$)", " ($1) DESC", RegexOptions.IgnoreCase);
            Match top = Regex.Match(sql, @"^\s*SELECT\s+TOP\s+(\d+)\s+", RegexOptions.IgnoreCase);
            if (top.Success)
                sql = "SELECT " + Regex.Replace(sql.Substring(top.Length), @"[\s;]*$", "") + " LIMIT " + top.Groups[1].Value;
            return sql;
        }

        private SqliteCommand Prepare()
        {
            SqliteCommand cmd = new SqliteCommand(ToSqlite(m_Sql), m_Con.Sqlite);
            // Parameters are bound to SQLite by their names. The Jet OLE DB provider binds them by
            // their order in the collection instead, so here a command still works when its
            // parameters are added in another order than their placeholders.
            foreach (OleDbParameter p in Parameters.Items) cmd.Parameters.Add(p.ToSqlite());
            return cmd;
        }

        public int ExecuteNonQuery()
        {
            lock (m_Con)
                using (SqliteCommand cmd = Prepare()) return cmd.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            OleDbDataReader r = ExecuteReader();
            return r.Read() ? r[0] : null;
        }

        /// <summary>Reads every row at once, so a reader left open holds nothing in the database.</summary>
        public OleDbDataReader ExecuteReader()
        {
            lock (m_Con)
                using (SqliteCommand cmd = Prepare())
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    OleDbDataReader ret = new OleDbDataReader();
                    Type[] sums = new Type[r.FieldCount];
                    for (int i = 0; i < r.FieldCount; i++)
                    {
                        if (!ret.Names.ContainsKey(r.GetName(i))) ret.Names[r.GetName(i)] = i;
                        Match sum = Regex.Match(r.GetName(i), @"^sum\(\s*(?:\w+\.)?(\w+)\s*\)$", RegexOptions.IgnoreCase);
                        if (sum.Success) sums[i] = SumType(sum.Groups[1].Value);
                    }
                    while (r.Read())
                    {
                        object[] row = new object[r.FieldCount];
                        r.GetValues(row);
                        for (int i = 0; i < row.Length; i++)
                        {
                            if (sums[i] != null && row[i] != DBNull.Value) row[i] = Convert.ChangeType(row[i], sums[i]);
                            else if (row[i] is long) row[i] = (int)(long)row[i];
                        }
                        ret.Rows.Add(row);
                    }
                    return ret;
                }
        }

        /// <summary>Jet sums a currency column as Decimal and any other number as Double.</summary>
        private Type SumType(string column)
        {
            using (SqliteCommand cmd = new SqliteCommand("SELECT p.type FROM sqlite_master m, pragma_table_info(m.name) p WHERE m.type = 'table' AND p.name = @c COLLATE NOCASE", m_Con.Sqlite))
            {
                cmd.Parameters.Add(new SqliteParameter("c", column));
                return string.Equals(cmd.ExecuteScalar() as string, "MONEY", StringComparison.OrdinalIgnoreCase) ? typeof(decimal) : typeof(double);
            }
        }
    }

    public class OleDbDataReader
    {
        internal readonly Dictionary<string, int> Names = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        internal readonly List<object[]> Rows = new List<object[]>();
        private int m_Row = -1;

        public bool Read() { return ++m_Row < Rows.Count; }

        public object this[string name] { get { return Rows[m_Row][Names[name]]; } }

        internal object this[int i] { get { return Rows[m_Row][i]; } }

        /// <summary>
        /// Does nothing in this stub, while the real reader closes here. Every row has already been
        /// copied out, so nothing is left to release.
        /// </summary>
        public void Close() { }
    }
}
