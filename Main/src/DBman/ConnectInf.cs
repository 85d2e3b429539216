/*
 * Turns a key-value configuration into a database connection. The constructor copies six settings,
 * and any key that is absent becomes an empty string rather than null. GetProvider and
 * GetConnString then choose between MySQL and Sqlite from Type alone, so both must be read after
 * Type holds its final value.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace DBman
{
    /// <summary>
    /// One database connection: "Sqlite" uses Mono's Mono.Data.Sqlite provider, "MySql" the MySql.Data one.
    /// </summary>
    public class ConnectInf
    {
        /// <summary>
        /// These are public fields, so a caller can change Type after construction, and the next
        /// GetProvider or GetConnString call follows the change.
        /// </summary>
        public string Type, DataSource, Port, Database, UID;
        /// <summary>
        /// The password leaves this class only through GetConnString, and only the MySql branch
        /// writes it.
        /// </summary>
        private readonly string pass;

        public ConnectInf(Dictionary<string, string> configs)
        {
            Type = Read(configs, "Type");
            DataSource = Read(configs, "DataSource");
            Port = Read(configs, "Port");
            Database = Read(configs, "Database");
            UID = Read(configs, "UID");
            pass = Read(configs, "Pass");
        }

        private static string Read(Dictionary<string, string> configs, string key)
        {
            string value;
            return configs.TryGetValue(key, out value) ? value : "";
        }

        public DbProviderFactory GetProvider()
        {
            // Only the exact, case-sensitive string "MySql" selects MySQL; any other Type,
            // including an empty one, falls through to the Sqlite provider.
            if (Type == "MySql") return MySql.Data.MySqlClient.MySqlClientFactory.Instance;
            return DbProviderFactories.GetFactory("Mono.Data.Sqlite");
        }

        public string GetConnString()
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            if (Type == "MySql")
            {
                builder["Server"] = DataSource;
                builder["Port"] = Port;
                builder["Database"] = Database;
                builder["Uid"] = UID;
                builder["Pwd"] = pass;
            }
            else
            {
                // The Sqlite branch uses only DataSource, so Port, Database, UID and the password
                // have no effect there.
                builder["Data Source"] = DataSource;
            }
            return builder.ConnectionString;
        }
    }
}
