/*
 * Runs SQL on one connection made from the given provider factory. OpenDB must be called first,
 * since the connection is set only there. Update runs each statement with positional @p
 * parameters, and the three Write methods build timestamped INSERTs through it.
 */
using System;
using System.Data.Common;
using System.IO;

namespace DBman
{
    /// <summary>
    /// Runs statements on the open database and writes the base, logger and error log rows.
    /// </summary>
    public class SvService
    {
        public string SQLiteTimeFormat = "yyyy-MM-dd HH:mm:ss";
        private readonly DbProviderFactory provider;
        private DbConnection connection;

        public SvService(DbProviderFactory provider)
        {
            this.provider = provider;
        }

        /// <summary>Opens the database; a local SQLite file gets the tables of Schema.sql that it lacks.</summary>
        public void OpenDB(string connString)
        {
            connection = provider.CreateConnection();
            connection.ConnectionString = connString;
            connection.Open();
            // The test is on the provider type, so every factory other than MySqlClientFactory
            // runs the whole Schema.sql text as one command.
            if (!(provider is MySql.Data.MySqlClient.MySqlClientFactory))
                Update(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema.sql")));
        }

        /// <summary>SQL for the current local time, to put in a statement.</summary>
        public string NOW()
        {
            // The result is pasted into the SQL text rather than bound as a parameter, so the
            // database's own clock supplies the time.
            return provider is MySql.Data.MySqlClient.MySqlClientFactory ? "NOW()" : "datetime('now', 'localtime')";
        }

        public int Update(string sql, params object[] values)
        {
            using (DbCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                {
                    DbParameter parameter = command.CreateParameter();
                    parameter.ParameterName = "@p" + i;
                    parameter.Value = values[i];
                    command.Parameters.Add(parameter);
                }
                return command.ExecuteNonQuery();
            }
        }

        public void WriteBaseTab(string message)
        {
            Update("INSERT INTO Base_log (DateTime, Message) VALUES (" + NOW() + ", @p0)", message);
        }

        public void WriteLoggerTab(string message)
        {
            Update("INSERT INTO Logger_log (DateTime, Message) VALUES (" + NOW() + ", @p0)", message);
        }

        public void WriteErrTab(Exception ex)
        {
            // An exception that was never thrown has a null StackTrace, which is stored as an
            // empty string.
            Update("INSERT INTO Err_log (DateTime, Message, StackTrace) VALUES (" + NOW() + ", @p0, @p1)", ex.Message, ex.StackTrace ?? "");
        }
    }
}
