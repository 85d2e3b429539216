/*
 * Sets up the program's single database connection and writes log and sensor records through it.
 * DatabaseInit fills a config dictionary, choosing SQLite when no activation key is stored and
 * MySQL otherwise, then builds the connection info and service from it and opens the connection.
 * If opening fails with one particular database error code, the user may switch to the local
 * SQLite file instead. The logging and record methods all go through the shared static DBService,
 * so DatabaseInit must run before any of them.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Data.Common;

namespace Main {
    public static class MyDBman {
        
        /// <summary>
        /// Connection settings built from DBinfSaver.configs; rebuilt from the same dictionary if
        /// the SQLite fallback is taken.
        /// </summary>
        public static DBman.ConnectInf DBinf = null;
        /// <summary>
        /// Service used by every write method below; it stays null until DatabaseInit has created
        /// it.
        /// </summary>
        public static DBman.SvService DBService = null;
        /// <summary>
        /// Holds the configs dictionary that DBinf is built from.
        /// </summary>
        public static DBman.ConnectInfManager DBinfSaver = null;

        #region "Database Work"
        public static void DatabaseInit() {
           
            // The path depends on the process's current directory, not on the executable's folder.
            DBinfSaver = new DBman.ConnectInfManager(System.Environment.CurrentDirectory + "\\db_config.ini");


            // An empty ActivateKey, which is the setting's default, selects the local SQLite file;
            // any other value selects the MySQL server.
            if(Properties.Settings.Default.ActivateKey == "") {
                DBinfSaver.configs["Type"] = "Sqlite";
                DBinfSaver.configs["DataSource"] = "ReadSensor2_local.sqlite";

                Console.WriteLine("Database has set to Sqlite");

            } else {
                DBinfSaver.configs["Type"] = "MySql";
                DBinfSaver.configs["DataSource"] = "dbserver.example";
                DBinfSaver.configs["Port"] = "3306";
                // MadeBy only picks the database name and credentials; server and port are the
                // same in both branches.
                if (Properties.Settings.Default.MadeBy == "GALNODOR") {
                    DBinfSaver.configs["Database"] = "diwcems";
                    DBinfSaver.configs["UID"] = "<DB_USER_A>";
                    DBinfSaver.configs["Pass"] = "<DB_PASSWORD_A>";
                } else {
                    DBinfSaver.configs["Database"] = "pomscems_ews";
                    DBinfSaver.configs["UID"] = "<DB_USER_B>";
                    DBinfSaver.configs["Pass"] = "<DB_PASSWORD_B>";
                }
                Console.WriteLine("Database has set to MySql");

            }

            // DBinf must exist first, because the service's provider comes from it.
            DBinf = new DBman.ConnectInf(DBinfSaver.configs);
            DBService = new DBman.SvService(DBinf.GetProvider());
            // Only a DbException with the code below is handled here. Any other exception from
            // OpenDB propagates to the caller of DatabaseInit.
            try {
                DBService.OpenDB(DBinf.GetConnString());
            } catch (DbException er) {
                if (er.ErrorCode == -2147467259) {  // Database doesn't has date within limited
                    var result = MessageBox.Show(
                        "The specified database has been expired! Do you want to use local database?",
                        "Database Expiration",
                        MessageBoxButtons.YesNo);
                    // The dialog offers only Yes and No, so only those two cases are reached from
                    // it.
                    switch (result) {
                        case DialogResult.Abort:
                        case DialogResult.No:
                        case DialogResult.Cancel:
                        case DialogResult.None:
                            MessageBox.Show("Something went wrong! Please Restart this programme again!",
                                            "Application Error",
                                            MessageBoxButtons.OK);
                            // The process is ended here without writing anything to the database.
                            Process.GetCurrentProcess().Kill();
                            break;
                        case DialogResult.OK:
                        case DialogResult.Retry:
                        case DialogResult.Yes: {
                            // Only Type and DataSource are overwritten, so the MySQL keys such as
                            // Port, Database, UID and Pass stay in the dictionary.
                            DBinfSaver.configs["Type"] = "Sqlite";
                            DBinfSaver.configs["DataSource"] = "ReadSensor2_local.sqlite";

                            // Both objects are replaced, so the static fields now point at the
                            // SQLite connection.
                            DBinf = new DBman.ConnectInf(DBinfSaver.configs);
                            DBService = new DBman.SvService(DBinf.GetProvider());
                            // This call sits outside the try block, so if the local database also
                            // fails to open, the exception reaches the caller.
                            DBService.OpenDB(DBinf.GetConnString());
                            MessageBox.Show("Database has changed to local database!",
                                            "Database Has Changed",
                                            MessageBoxButtons.OK);
                            break;
                        }
                    }
                } else {
                    // A bare throw rethrows the same exception with its original stack trace.
                    throw;
                }
            }

            // Echoes the connection settings that ended up active, which after a fallback are the
            // SQLite ones.
            Console.WriteLine(DBinf.UID);
            Console.WriteLine(DBinf.Database);
            Console.WriteLine(DBinf.Port);
            Console.WriteLine(DBinf.DataSource);
            Console.WriteLine(DBinf.Type);

        }

        /// <summary>
        /// Like the two methods below, this forwards to DBService and throws NullReferenceException
        /// if DatabaseInit has not run.
        /// </summary>
        public static void TestingControl(string msg) {
            DBService.WriteLoggerTab(msg);
        }

        public static void Logging(string message) {
            DBService.WriteBaseTab(message);
        }

        public static void Error_Logging(Exception ex) {
            DBService.WriteErrTab(ex);
        }

        // D2 => DateTime.Format; MV => 6 Machine; ST => Statuses
        public static void LogRecord2DB(DateTime D2, int[] MV, int[] ST) {
            // Inserts into POMs_log with no column list, so the 13 values must match the table's
            // column order: the timestamp, then MV[0] to MV[5], then ST[0] to ST[5]. Each array
            // needs at least 6 elements, or indexing throws IndexOutOfRangeException. For example,
            // MV = {1,2,3,4,5,6} and ST = {0,0,0,0,0,1} produce the values
            // ('<time>',1,2,3,4,5,6,0,0,0,0,0,1).
            DBService.Update(" INSERT INTO POMs_log " +
                             " VALUES  ('" + D2.ToString(DBService.SQLiteTimeFormat) + "',"+ MV[0]+ "," + MV[1] +
                                        "," + MV[2] + "," + MV[3] + "," + MV[4] + "," + MV[5] +
                                        ","+ ST[0] + "," + ST[1] + "," + ST[2] + "," + ST[3] + "," + ST[4] + "," + ST[5] +" )");
        }

        /// <summary>
        /// Appends one row to POMs_log2 with 41 named columns: the timestamp, then nine groups of
        /// value, _R, _SP and _ST, then the four trailing totals and status. Because the columns
        /// are named, their order in the table does not matter.
        /// </summary>
        public static void LogRecord2DB2(DateTime D2,
                float TW, float TW_R, float TW_SP, byte TW_ST,
                float TA, float TA_R, float TA_SP, byte TA_ST,
                float TM, float TM_R, float TM_SP, byte TM_ST,
                float TE, float TE_R, float TE_SP, byte TE_ST,
                float pH, float pH_R, float pH_SP, byte pH_ST,
                float CO, float CO_R, float CO_SP, byte CO_ST,
                float NO, float NO_R, float NO_SP, byte NO_ST,
                float NH, float NH_R, float NH_SP, byte NH_ST,
                float FR, float FR_R, float FR_SP, byte FR_ST,
                float VoTotal, float VoRatio, float VoRatio_Q, byte MainMachineSt
            ) {
            // Floats are written with the invariant culture, so 1.5 stays 1.5 and never becomes
            // the two values 1,5.
            DBService.Update(FormattableString.Invariant($@"INSERT INTO POMs_log2 (DateTime,
                                TW,   TW_R,   TW_SP,   TW_ST,
                                TA,   TA_R,   TA_SP,   TA_ST,
                                TM,   TM_R,   TM_SP,   TM_ST,
                                TE,   TE_R,   TE_SP,   TE_ST,
                                pH,   pH_R,   pH_SP,   pH_ST,
                                CO,   CO_R,   CO_SP,   CO_ST,
                                NO,   NO_R,   NO_SP,   NO_ST,
                                NH,   NH_R,   NH_SP,   NH_ST,
                                FR,   FR_R,   FR_SP,   FR_ST,
                                VoTotal, VoRatio, VoRatio_Q, MainMachineSt)
                            VALUES  (
                                '{D2.ToString(DBService.SQLiteTimeFormat)}',  
                                {TW},   {TW_R},   {TW_SP}, {TW_ST},
                                {TA},   {TA_R},   {TA_SP}, {TA_ST},
                                {TM},   {TM_R},   {TM_SP}, {TM_ST},
                                {TE},   {TE_R},   {TE_SP}, {TE_ST},
                                {pH},   {pH_R},   {pH_SP}, {pH_ST},
                                {CO},   {CO_R},   {CO_SP}, {CO_ST},
                                {NO},   {NO_R},   {NO_SP}, {NO_ST},
                                {NH},   {NH_R},   {NH_SP}, {NH_ST}, 
                                {FR}, {FR_R}, {FR_SP}, {FR_ST},
                                {VoTotal}, {VoRatio}, {VoRatio_Q}, {MainMachineSt}
                )"));
        }
        /// <summary>
        /// Overwrites the single row in POMs_SVRec whose Id is '0' with the same 40 fields, using
        /// DBService.NOW() for DateTime. NOW()'s text is placed in the SQL unquoted. If no such row
        /// exists, the UPDATE changes nothing. The WHERE clause is appended outside the invariant
        /// string because it holds no formatted values.
        /// </summary>
        public static void SVRecord(
                float TW, float TW_R, float TW_SP, byte TW_ST,
                float TA, float TA_R, float TA_SP, byte TA_ST,
                float TM, float TM_R, float TM_SP, byte TM_ST,
                float TE, float TE_R, float TE_SP, byte TE_ST,
                float pH, float pH_R, float pH_SP, byte pH_ST,
                float CO, float CO_R, float CO_SP, byte CO_ST,
                float NO, float NO_R, float NO_SP, byte NO_ST,
                float NH, float NH_R, float NH_SP, byte NH_ST,
                float FR, float FR_R, float FR_SP, byte FR_ST,
                float VoTotal, float VoRatio, float VoRatio_Q, byte MainMachineSt
            ) {
            DBService.Update(FormattableString.Invariant($@"UPDATE POMs_SVRec SET
                                DateTime = {DBService.NOW()},
                                TW = {TW}, TW_R = {TW_R}, TW_SP = {TW_SP}, TW_ST = {TW_ST},
                                TA = {TA}, TA_R = {TA_R}, TA_SP = {TA_SP}, TA_ST = {TA_ST},
                                TM = {TM}, TM_R = {TM_R}, TM_SP = {TM_SP}, TM_ST = {TM_ST},
                                TE = {TE}, TE_R = {TE_R}, TE_SP = {TE_SP}, TE_ST = {TE_ST},
                                pH = {pH}, pH_R = {pH_R}, pH_SP = {pH_SP}, pH_ST = {pH_ST},
                                CO = {CO}, CO_R = {CO_R}, CO_SP = {CO_SP}, CO_ST = {CO_ST},
                                NO = {NO}, NO_R = {NO_R}, NO_SP = {NO_SP}, NO_ST = {NO_ST},
                                NH = {NH}, NH_R = {NH_R}, NH_SP = {NH_SP}, NH_ST = {NH_ST},
                                FR = {FR}, FR_R = {FR_R}, FR_SP = {FR_SP}, FR_ST = {FR_ST},
                                VoTotal = {VoTotal}, VoRatio = {VoRatio}, VoRatio_Q= {VoRatio_Q}, MainMachineSt = {MainMachineSt}") +
                                " WHERE Id = '0'"
                );
        }

        #endregion
    }
}
