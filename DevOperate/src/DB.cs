using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace DevOperate
{
    /// <summary>
    /// The databases of the GPIO and centre-control dialogs: SQLite files under Db/ beside the program,
    /// each made on first use (and again when its script is newer) from the .sql script of the same name
    /// shipped with the program.
    /// </summary>
    public static class DB
    {
        public static readonly string GPIOType_DbPath = Path.Combine(AppContext.BaseDirectory, "Db", "GPIO.db");
        public static readonly string ControlTypeAndParam_DbPath = Path.Combine(AppContext.BaseDirectory, "Db", "CenterControl.db");

        /// <summary>The rows sql reads, each column put into the public property of T with its name.</summary>
        public static List<T> Select<T>(string dbPath, string sql) where T : new()
        {
            List<T> rows = new List<T>();
            using (SqliteConnection con = Open(dbPath))
            using (SqliteCommand cmd = new SqliteCommand(sql, con))
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    T row = new T();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        PropertyInfo p = typeof(T).GetProperty(reader.GetName(i));
                        if (p != null && !reader.IsDBNull(i))
                            p.SetValue(row, Convert.ChangeType(reader.GetValue(i), p.PropertyType));
                    }
                    rows.Add(row);
                }
            }
            return rows;
        }

        private static SqliteConnection Open(string dbPath)
        {
            string script = Path.ChangeExtension(dbPath, ".sql");
            if (File.Exists(script) && (!File.Exists(dbPath) || File.GetLastWriteTimeUtc(script) > File.GetLastWriteTimeUtc(dbPath)))
            {
                File.Delete(dbPath);
                using (SqliteConnection make = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = dbPath, Pooling = false }.ToString()))
                using (SqliteCommand cmd = new SqliteCommand(File.ReadAllText(script), make))
                {
                    make.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            SqliteConnection con = new SqliteConnection(new SqliteConnectionStringBuilder
            {
                DataSource = dbPath,
                Mode = SqliteOpenMode.ReadOnly,
                Pooling = false
            }.ToString());
            con.Open();
            return con;
        }
    }
}
