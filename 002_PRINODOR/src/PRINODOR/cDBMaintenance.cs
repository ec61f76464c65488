using System;
using System.Collections.Generic;
using System.Data.OleDb;

namespace PRINODOR
{
    /// <summary>
    /// The version of the library database, and the upgrade of an older database to the tables,
    /// columns and saved queries of the shipped schema.sql that cFileSystem uses.
    /// </summary>
    public static class cDBMaintenance
    {
        public const int DB_VERSION = 1;

        public static bool NeedsUpgrade(ref OleDbConnection Con)
        {
            return (int)new OleDbCommand("PRAGMA user_version", Con).ExecuteScalar() < DB_VERSION;
        }

        /// <summary>
        /// Brings the database to the shipped schema: missing tables and indexes are made, a table
        /// whose columns differ is rebuilt keeping the data of the columns it shares, the saved
        /// queries are made anew, and missing built-in rows (playlists 1 and 2) are added.
        /// Returns null on success, otherwise the error text; on error nothing is changed.
        /// </summary>
        public static string UpgradeDatabase(ref OleDbConnection Con)
        {
            // The shipped schema, made in memory from schema.sql.
            OleDbConnection Shipped = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=':memory:';");
            string Columns = "SELECT name || ' ' || type AS v FROM pragma_table_info(@Name)";
            try
            {
                Shipped.Open();
                Execute("BEGIN", Con);
                foreach (string View in Values("SELECT name AS v FROM sqlite_master WHERE type = 'view'", Con, null))
                    Execute("DROP VIEW " + View, Con);

                foreach (string Type in new string[] { "table", "index", "view" })
                    foreach (string Name in Values("SELECT name AS v FROM sqlite_master WHERE type = @Name AND sql IS NOT NULL", Shipped, Type))
                    {
                        string Sql = Values("SELECT sql AS v FROM sqlite_master WHERE name = @Name", Shipped, Name)[0];
                        if (Values("SELECT name AS v FROM sqlite_master WHERE name = @Name", Con, Name).Count == 0)
                            Execute(Sql, Con);
                        else if (Type == "table" && string.Join(",", Values(Columns, Shipped, Name)) != string.Join(",", Values(Columns, Con, Name)))
                        {
                            // SQLite can't reorder or retype columns: the table is made anew and
                            // given the data of the columns both have.
                            Execute("ALTER TABLE " + Name + " RENAME TO " + Name + "_old", Con);
                            Execute(Sql, Con);
                            string Shared = string.Join(",", Values("SELECT name AS v FROM pragma_table_info(@Name) WHERE name IN (SELECT name FROM pragma_table_info(@Name || '_old'))", Con, Name));
                            Execute("INSERT INTO " + Name + " (" + Shared + ") SELECT " + Shared + " FROM " + Name + "_old", Con);
                            Execute("DROP TABLE " + Name + "_old", Con);
                        }
                        if (Type == "table")
                            AddMissingRows(Name, Shipped, Con);
                    }

                Execute("PRAGMA user_version = " + DB_VERSION, Con);
                Execute("COMMIT", Con);
                return null;
            }
            catch (Exception ex)
            {
                try { Execute("ROLLBACK", Con); } catch { }
                return ex.Message;
            }
            finally
            {
                Shipped.Close();
            }
        }

        /// <summary>The rows schema.sql puts in a table (the built-in playlists), where their ID is missing.</summary>
        private static void AddMissingRows(string Table, OleDbConnection Shipped, OleDbConnection Con)
        {
            List<string> Cols = Values("SELECT name AS v FROM pragma_table_info(@Name)", Shipped, Table);
            OleDbDataReader reader = new OleDbCommand("SELECT * FROM " + Table, Shipped).ExecuteReader();
            while (reader.Read())
            {
                OleDbCommand cmd = new OleDbCommand("INSERT OR IGNORE INTO " + Table + " (" + string.Join(",", Cols) + ") VALUES (@" + string.Join(",@", Cols) + ")", Con);
                foreach (string c in Cols)
                    cmd.Parameters.AddWithValue(c, reader[c]);
                cmd.ExecuteNonQuery();
            }
        }

        private static void Execute(string Sql, OleDbConnection Con)
        {
            new OleDbCommand(Sql, Con).ExecuteNonQuery();
        }

        /// <summary>The column v of a query, @Name given the value Name.</summary>
        private static List<string> Values(string Sql, OleDbConnection Con, string Name)
        {
            OleDbCommand cmd = new OleDbCommand(Sql, Con);
            if (Name != null)
                cmd.Parameters.AddWithValue("Name", Name);

            List<string> ret = new List<string>();
            OleDbDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
                ret.Add(reader["v"].ToString());
            return ret;
        }
    }
}
