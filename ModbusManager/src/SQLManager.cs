/*
 * Reads the newest row of one SQL Server table and returns chosen columns as strings. getData
 * takes the top row ordered by its first column descending, skips that column and sorts the rest
 * into values and statuses. It then picks entries by the indexes in regAdrs and returns the picked
 * values followed by the picked statuses. Any exception during the read gives 30 "0" strings
 * instead.
 */
using System;
using System.Collections.Generic;

using System.Data.SqlClient;

namespace ModbusManager
{
    public class SQLManager
    {
        public String servername { get; set; }
        public String username { get; set; }
        public String password { get; set; }
        public String database { get; set; }
        public String table { get; set; }
        public SqlConnection sqlConnection { get; set; }
        public ushort[] regAdrs { get; set; }
        public Boolean status { get; set; }


        public SQLManager(String serverName, String username, String password, String table, String database, ushort[] regAdrs, Boolean status)
        {
            servername = serverName;
            this.username = username;
            this.password = password;
            this.table = table;
            this.database = database;

            String connString = @"Data Source=" + serverName + ";Initial Catalog=" + database + ";User ID=" + username + ";Password=" + password;
            sqlConnection = new SqlConnection(connString);
            this.regAdrs = regAdrs;
            this.status = status;
        }

       

        public List<String> getData()
        {
            List<String> lstResult = new List<String>();
            List<String> lstData = new List<String>();
            List<String> lstStatus = new List<String>();
            String connString = @"Data Source=" + servername + ";Initial Catalog=" + database + ";User ID=" + username + ";Password=" + password;
            // Replaces the connection built in the constructor, so each call works on its own
            // connection, closed at the end of the call.
            sqlConnection = new SqlConnection(connString);

            try
            {
                sqlConnection.Open();

                // The name is wrapped in brackets with each ']' doubled, the T-SQL rule for a ']'
                // inside a bracketed name.
                String q = "Select TOP (1) * From [" + table.Replace("]", "]]") + "] ORDER BY 1 DESC";
                SqlCommand sqlCmd = new SqlCommand(q, sqlConnection);
                SqlDataReader reader = sqlCmd.ExecuteReader();

                // With status true, odd column indexes are values and even ones statuses; e.g.
                // columns id, a, sa, b, sb give values [a, b] and statuses [sa, sb].
                if (status)
                {
                    
                    while (reader.Read())
                    {
                        int count = reader.FieldCount;
                        for (int i = 1; i < count; i++)
                        {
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
                    // Without status every column after the first is a value and each gets status
                    // "1".
                    while (reader.Read())
                    {
                        int count = reader.FieldCount;

                        for (int i = 1; i < count; i++)
                        {
                            lstResult.Add(reader.GetValue(i).ToString());
                        }
                        for (int i = 1; i < count; i++)
                        {
                            lstStatus.Add("1");
                        }
                    }
                }
                reader.Close();

                // regAdrs indexes the lists from zero; e.g. regAdrs {1, 0} over values [a, b] and
                // statuses [sa, sb] returns [b, a, sb, sa]. An index past the end throws into the
                // catch.
                for (int i = 0; i < regAdrs.Length; i++)
                {
                    lstData.Add(lstResult[regAdrs[i]]);
                }

                for (int i = 0; i < regAdrs.Length; i++)
                {
                    lstData.Add(lstStatus[regAdrs[i]]);
                }



            }
            catch (Exception e) 
            {
                // The 30 zeros do not depend on regAdrs.Length, unlike the list of a good read.
                lstResult.Clear();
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
