/*
 * Tests the main application's parts that need the full framework. MyDBman writes logs and records
 * into a fresh local SQLite file, the RowItem control is shown on its own UI thread, and generated
 * SOAP clients call a SoapStandIn server on a free loopback port. Database tests read results back
 * with raw scalar queries, and control tests reach child controls by name. SOAP tests invoke calls
 * by reflection, so one helper serves clients whose value counts differ.
 */
using System;
using System.Data.Common;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using Main;
using Xunit;

namespace FrameworkTests
{
    public class DatabaseTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test starts from a deleted database file;
        /// the working directory moves to the binaries folder because the file name is relative.
        /// </summary>
        public DatabaseTests()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            File.Delete("ReadSensor2_local.sqlite");
            MyDBman.DatabaseInit();
        }

        private static object Query(string sql)
        {
            // Opens a new connection with the provider and connection string MyDBman chose, and
            // returns the first column of the first row.
            using (DbConnection connection = MyDBman.DBinf.GetProvider().CreateConnection())
            {
                connection.ConnectionString = MyDBman.DBinf.GetConnString();
                connection.Open();
                DbCommand command = connection.CreateCommand();
                command.CommandText = sql;
                return command.ExecuteScalar();
            }
        }

        [Fact]
        public void DatabaseInitWithoutAKeyOpensTheLocalSqliteFile()
        {
            Assert.Equal("Sqlite", MyDBman.DBinf.Type);
            Assert.Equal("ReadSensor2_local.sqlite", MyDBman.DBinf.DataSource);
            Assert.True(File.Exists("ReadSensor2_local.sqlite"));
            // With no key, DatabaseInit seeds one POMs_SVRec row with Id '0'; SQLite returns COUNT
            // as a 64-bit integer, hence 1L.
            Assert.Equal(1L, Query("SELECT COUNT(*) FROM POMs_SVRec WHERE Id = '0'"));
            // A second init must not seed a duplicate row.
            MyDBman.DatabaseInit();
            Assert.Equal(1L, Query("SELECT COUNT(*) FROM POMs_SVRec"));
        }

        [Fact]
        public void LogCallsWriteTheirRows()
        {
            // The apostrophe checks that a message containing a quote is stored intact.
            MyDBman.TestingControl("control it's fine");
            MyDBman.Logging("started");
            MyDBman.Error_Logging(new InvalidOperationException("broken"));
            Assert.Equal("control it's fine", Query("SELECT Message FROM Logger_log"));
            Assert.Equal("started", Query("SELECT Message FROM Base_log"));
            Assert.Equal("broken", Query("SELECT Message FROM Err_log"));
            Assert.NotNull(Query("SELECT DateTime FROM Err_log"));
        }

        [Fact]
        public void RecordsStoreTheirValues()
        {
            // Six values and six states; MV6 and ST6 hold the last of each.
            MyDBman.LogRecord2DB(DateTime.Now, new[] { 1, 2, 3, 4, 5, 6 }, new[] { 0, 1, 0, 1, 0, 1 });
            Assert.Equal(6L, Query("SELECT MV6 FROM POMs_log"));
            Assert.Equal(1L, Query("SELECT ST6 FROM POMs_log"));

            // Nine groups of (1.5 + i, 2, 3, (byte)i), then (10, 0.5, 0.25, 1), make 40 values;
            // group i = 8 starts with 9.5.
            object[] values = Enumerable.Range(0, 9).SelectMany(i => new object[] { 1.5f + i, 2f, 3f, (byte)i }).Concat(new object[] { 10f, 0.5f, 0.25f, (byte)1 }).ToArray();
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The German culture writes decimal commas, so the reads below show floats are stored
            // independent of the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            // Invoked by reflection with the timestamp followed by all 40 values; FR reads 9.5,
            // the first value of group i = 8, and VoRatio_Q reads 0.25 from the final group.
            typeof(MyDBman).GetMethod("LogRecord2DB2").Invoke(null, new object[] { DateTime.Now }.Concat(values).ToArray());
            Assert.Equal(9.5, Convert.ToDouble(Query("SELECT FR FROM POMs_log2")));
            Assert.Equal(0.25, Convert.ToDouble(Query("SELECT VoRatio_Q FROM POMs_log2")));

            // SVRecord takes the same 40 values without a timestamp, yet DateTime must end up
            // filled; TM reads 3.5, the first value of group i = 2, on the seeded row Id '0'.
            typeof(MyDBman).GetMethod("SVRecord").Invoke(null, values);
            // The culture is restored before the reads, which do not depend on it.
            Thread.CurrentThread.CurrentCulture = culture;
            Assert.Equal(3.5, Convert.ToDouble(Query("SELECT TM FROM POMs_SVRec WHERE Id = '0'")));
            Assert.Equal(1L, Query("SELECT MainMachineSt FROM POMs_SVRec WHERE Id = '0'"));
            Assert.NotNull(Query("SELECT DateTime FROM POMs_SVRec WHERE Id = '0'"));
        }
    }

    public class RowItemTests
    {
        /// <summary>
        /// Windows Forms needs an STA thread running its own message loop, so the row is built and
        /// shown there; the call blocks up to 10 s for Shown, and the returned row stays owned by
        /// that thread.
        /// </summary>
        private static RowItem Show(Action<RowItem> prepare)
        {
            RowItem row = null;
            var shown = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                var form = new Form();
                row = new RowItem();
                prepare(row);
                form.Controls.Add(row);
                form.Shown += (s, e) => shown.Set();
                Application.Run(form);
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(shown.Wait(10000));
            return row;
        }

        private static void Close(RowItem row)
        {
            // Closing must run on the owning thread; it ends Application.Run so that thread can
            // exit.
            row.Invoke((MethodInvoker)(() => row.FindForm().Close()));
        }

        private static Control Box(RowItem row, string name)
        {
            // Looks up a child by its control name; a wrong name gives null.
            return row.Controls[name];
        }

        [Fact]
        public void HeaderRowShowsCaptions()
        {
            // IsHeader is set before the row is shown, so the captions come from the header path.
            RowItem row = Show(r => r.IsHeader = true);
            Assert.Equal(new[] { "Min", "Max", "1 Month", "24 Hrs", "1 Hr", "5 Mins", "Current", "Low-Alarm", "Hi-Alarm" },
                new[] { "textBoxMin", "textBoxMax", "txtMonth", "textBoxAvg24", "textBoxAvg1", "textBoxAvg5m", "textBoxPresentValue", "textBoxMinValue", "textBoxMaxValue" }
                    .Select(n => Box(row, n).Text));
            Assert.False(Box(row, "chkSend").Visible);
            Assert.Equal("", row.ModuleName);
            // A header row keeps the given colour on the present value box, unlike a data row.
            row.BgColor = Color.FromArgb(107, 107, 107);
            Assert.Equal(Color.FromArgb(107, 107, 107).ToArgb(), Box(row, "textBoxPresentValue").BackColor.ToArgb());
            Close(row);
        }

        [Fact]
        public void DataRowShowsItsValuesAndADarkerPresentValue()
        {
            // A value set before the row is shown is not kept, so Value0 reads differently once
            // the row is up.
            RowItem row = Show(r => r.Value0 = "dropped before the control is shown");
            Assert.NotEqual("dropped before the control is shown", row.Value0);
            row.Value0 = "a"; row.Value1 = "b"; row.Value2 = "c"; row.Value3 = "d"; row.Value4 = "e";
            row.ValueMin = 1234.56f;
            row.ValueMax = 2;
            row.Status = 3;
            Assert.Equal(new[] { "a", "b", "c", "d", "e" }, new[] { "txtMonth", "textBoxAvg24", "textBoxAvg1", "textBoxAvg5m", "textBoxPresentValue" }.Select(n => Box(row, n).Text));
            // ValueMin and ValueMax are shown in the current culture's n1 format, one decimal
            // place.
            Assert.Equal(1234.56f.ToString("n1"), Box(row, "textBoxMinValue").Text);
            Assert.Equal(2f.ToString("n1"), Box(row, "textBoxMaxValue").Text);
            // Status 3 selects the fourth entry of the status combo box.
            Assert.Equal(3, ((ComboBox)Box(row, "cmbStatus")).SelectedIndex);

            row.BgColor = Color.FromArgb(107, 20, 200);
            // For a data row the present value box is 30 darker per channel, clamped at 0: (107,
            // 20, 200) becomes (77, 0, 170).
            Assert.Equal(Color.FromArgb(77, 0, 170).ToArgb(), Box(row, "textBoxPresentValue").BackColor.ToArgb());
            Close(row);
        }

        [Fact]
        public void OutOfRangeBlinksAndClearingRestoresTheRowColour()
        {
            // BgColor1 is the alternate blink colour; own is the row's colour before blinking
            // starts.
            RowItem row = Show(r => r.BgColor1 = Color.Red);
            int own = row.BackColor.ToArgb();
            bool offUiThread = false;
            // Records whether any colour change ran off the UI thread, which would mean the
            // blinking touched the control directly.
            EventHandler check = (s, e) => offUiThread |= row.InvokeRequired;
            row.BackColorChanged += check;
            row.ValueOutOfRange = true;
            Thread.Sleep(1700);
            int first = row.BackColor.ToArgb();
            Thread.Sleep(1500);
            int second = row.BackColor.ToArgb();
            // Samples taken 1.5 s apart must catch one of each colour, in either order, showing
            // the row alternates between its own colour and BgColor1.
            Assert.Equal(new[] { own, Color.Red.ToArgb() }.OrderBy(c => c), new[] { first, second }.OrderBy(c => c));
            row.BackColorChanged -= check;
            Assert.False(offUiThread);
            // Clearing must restore the colour at once and keep it; the later wait checks that no
            // toggle follows.
            row.ValueOutOfRange = false;
            Assert.Equal(own, row.BackColor.ToArgb());
            Thread.Sleep(1700);
            Assert.Equal(own, row.BackColor.ToArgb());
            Close(row);
        }
    }

    public class SoapTests : IDisposable
    {
        private readonly SoapStandIn.SoapStandIn services;
        private readonly string record = Path.GetTempFileName();
        private readonly string url;

        public SoapTests()
        {
            // Binding to port 0 yields a free port; the listener stops at once so SoapStandIn can
            // bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            services = new SoapStandIn.SoapStandIn(port, record);
            services.Start();
            url = "http://127.0.0.1:" + port;
        }

        public void Dispose()
        {
            services.Stop();
            File.Delete(record);
        }

        private static string[] Call(object client, int values)
        {
            // The arguments are an ID, a timestamp and the strings "1" up to values; reflection
            // passes them as one array because each client's Callinsert2db takes a different
            // number of values.
            object[] args = new object[] { "STACK-1", "2026-12-14 10:00:00" }.Concat(Enumerable.Range(1, values).Select(i => (object)i.ToString())).ToArray();
            return (string[])client.GetType().GetMethod("Callinsert2db").Invoke(client, args);
        }

        [Fact]
        public void CemsUploadIsRecordedAndAnswered()
        {
            var client = new Main.th.go.galnodor.cems.insert2db { Url = url + "/service/insertcems.php" };
            // The reply echoes OK, the ID, the time and the count of values, and the server writes
            // the call to the record file.
            Assert.Equal(new[] { "OK", "STACK-1", "2026-12-14 10:00:00", "13" }, Call(client, 13));
            Assert.Contains("stack=STACK-1 time=2026-12-14 10:00:00 values=1,2,3,4,5,6,7,8,9,10,11,12,13", File.ReadAllText(record));

            string[] result = null;
            var done = new ManualResetEventSlim();
            // The async variant reports through its Completed event, bounded here at 10 s; both
            // the sync and the async call end up in Calls.
            client.Callinsert2dbCompleted += (s, e) => { result = e.Result; done.Set(); };
            client.Callinsert2dbAsync("STACK-2", "t", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13");
            Assert.True(done.Wait(10000));
            Assert.Equal(new[] { "OK", "STACK-2", "t", "13" }, result);
            Assert.Equal(2, services.Calls.Count);
        }

        [Fact]
        public void PomsUploadsOverBothPathsAreRecordedAndAnswered()
        {
            var plain = new Main.th.go.galnodor.prilevel.insert2db { Url = url + "/service/insertcems.php" };
            var secure = new Main.th.go.galnodor.prilevel_https.insert2db { Url = url + "/service/insertcems.php" };
            Assert.Equal(new[] { "OK", "STACK-1", "2026-12-14 10:00:00", "100" }, Call(plain, 100));
            Assert.Equal(new[] { "OK", "STACK-1", "2026-12-14 10:00:00", "100" }, Call(secure, 100));
            Assert.Contains("values=1,2,3", services.Calls[0]);
            Assert.EndsWith(",99,100", services.Calls[1]);
            Assert.Contains("https://", services.Calls[1]);
        }

        [Fact]
        public void ActivationIsRefused()
        {
            var client = new Main.th.go.galnodor.cems2.activate { Url = url + "/license/activate.php" };
            // The refusal arrives as a SOAP fault whose message contains "refused", and a refused
            // activation leaves no record.
            var refusal = Assert.ThrowsAny<SoapException>(() => client.Callactivate("FACTORY", ""));
            Assert.Contains("refused", refusal.Message);
            Assert.Empty(services.Calls);
        }
    }
}
