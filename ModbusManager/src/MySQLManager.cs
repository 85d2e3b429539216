/*
 * Reads the newest row of one MySQL table, ordered by its first column, and turns it into a flat
 * list of strings. The constructor stores the settings, but getData builds a new connection string
 * and connection on every call, so later changes to these properties take effect at the next poll.
 * getData splits the columns after the first into values and statuses, then picks from both by the
 * zero-based indexes in regAdrs. Any exception, whether from opening, querying or picking, yields
 * thirty "0" strings instead.
 */
using System;
using System.Collections.Generic;

using MySql.Data.MySqlClient;

namespace ModbusManager
{
    /// <summary>
    /// MySQL version of SQLManager; it builds the same output list and the same "0" fallback.
    /// </summary>
    public class MySQLManager
    {
        public String IP { get; set; }
        public String Port { get; set; }
        public String username { get; set; }
        public String password { get; set; }
        public String database { get; set; }
        public String table { get; set; }
        public MySqlConnection sqlConnection { get; set; }
        public ushort[] regAdrs { get; set; }
        public Boolean status { get; set; }


        public MySQLManager(String IP, String Port, String username, String password, String table, String database, ushort[] regAdrs, Boolean status)
        {
            this.username = username;
            this.password = password;
            this.table = table;
            this.database = database;
            this.Port = Port;
            this.IP = IP;

            // getData replaces this connection before opening one, so this one is never opened
            // here.
            String connString = @"server=" + IP + ";database=" + database + ";user=" + username + ";password=" + password + ";port=" + Port;
            sqlConnection = new MySqlConnection(connString);
            this.regAdrs = regAdrs;
            this.status = status;
            
        }



        /// <summary>
        /// Output is the picked values then their statuses; any error gives thirty "0" strings.
        /// </summary>
        public List<String> getData()
        {
            List<String> lstResult = new List<String>();
            List<String> lstData = new List<String>();
            List<String> lstStatus = new List<String>();
            String connString = @"server=" + IP + ";database=" + database + ";user=" + username + ";password=" + password + ";port=" + Port;
            // A fresh connection per call means a failed poll does not carry a broken connection
            // into the next one.
            sqlConnection = new MySqlConnection(connString);

            try
            {
                sqlConnection.Open();

                // Doubling "`" keeps the table name inside its quoted identifier; LIMIT 1 takes
                // only the newest row.
                String q = "Select * From `" + table.Replace("`", "``") + "` ORDER BY 1 DESC LIMIT 1";
                MySqlCommand sqlCmd = new MySqlCommand(q, sqlConnection);
                MySqlDataReader reader = sqlCmd.ExecuteReader();

                if (status)
                {

                    // LIMIT 1 gives at most one row; an empty table leaves both lists empty, so
                    // any regAdrs entry fails and falls into the catch.
                    while (reader.Read())
                    {
                        int count = reader.FieldCount;
                        // Skips key column 0; with status, odd columns hold values and even
                        // columns their statuses.
                        for (int i = 1; i < count; i++)
                        {
                            // Columns 1,2,3,4 give values from 1 and 3 and statuses from 2 and 4,
                            // so regAdrs index 0 picks column 1 with status column 2.
                            if (i % 2 != 0)
                            {
                                lstResult.Add(reader.GetValue(i).ToString());
                            }
                            else
                            {
                                lstStatus.Add(reader.GetValue(i).ToString());
                            }
                        }
                    }


                }
                else
                {
                    while (reader.Read())
                    {
                        int count = reader.FieldCount;

                        for (int i = 1; i < count; i++)
                        {
                            lstResult.Add(reader.GetValue(i).ToString());
                        }
                        for (int i = 1; i < count; i++)
                        {
                            // Status "1" per value keeps lstStatus the same length as lstResult,
                            // so the status picks below match the value picks.
                            lstStatus.Add("1");
                        }
                    }
                }

                reader.Close();

                // regAdrs {2,0} gives value2, value0, status2, status0; an empty regAdrs gives an
                // empty list.
                for (int i = 0; i < regAdrs.Length; i++)
                {
                    // An index past the end of the row falls into the catch and the thirty-zero
                    // fallback.
                    lstData.Add(lstResult[regAdrs[i]]);
                }

                for (int i = 0; i < regAdrs.Length; i++)
                {
                    lstData.Add(lstStatus[regAdrs[i]]);
                }



            }
            catch (Exception e)
            {
                lstResult.Clear();
                // The fallback is always thirty items, whatever the length of regAdrs.
                for (int i = 0; i < 30; i++)
                {
                    lstResult.Add("0");
                }
                lstData = lstResult;
            }
            sqlConnection.Close();

            return lstData;
        }



    }
}
