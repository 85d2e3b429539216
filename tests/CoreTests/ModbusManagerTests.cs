using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ModbusManager;
using MySql.Data.MySqlClient;
using Xunit;
using ValueUpdateArgs = ModbusManager.Reader.ValueUpdateArgs;
using SerialDeviceInfo = ModbusManager.Reader.SerialDeviceInfo;

namespace CoreTests
{
    public class ModbusManagerTests
    {
        /// <summary>
        /// MySqlManagerPicksValuesThenStatuses needs a MySQL server on this address with this
        /// database, user and password; without one, that test fails at connection.Open.
        /// </summary>
        private const string MySqlServer = "server=127.0.0.1;port=3306;database=instruments_test;user=tester;password=tester";

        /// <summary>
        /// Handlers are attached before any reader starts, so no update is missed. The lock lets
        /// handlers called from other threads share the list safely with Taken.
        /// </summary>
        private static List<ValueUpdateArgs> Collect(params Reader[] readers)
        {
            var updates = new List<ValueUpdateArgs>();
            foreach (Reader r in readers)
                r.ValueUpdated += v => { lock (updates) updates.Add(v); };
            return updates;
        }

        /// <summary>
        /// Copies and clears the list in one locked step, so a later Taken returns only the updates
        /// raised after this call.
        /// </summary>
        private static List<ValueUpdateArgs> Taken(List<ValueUpdateArgs> updates)
        {
            lock (updates) { var copy = updates.ToList(); updates.Clear(); return copy; }
        }

        [Fact]
        public void ManagerStartsAndStopsEveryWorkerInTcpAndCalModes()
        {
            var device = new DeviceStandIn.DeviceStandIn();
            // Slave 5 holds registers 1 and 2, and slave 6 holds register 1. Port 0 lets the
            // system pick a free port, which ServeTcp returns.
            foreach (string v in new[] { "5:1=51", "5:2=52", "6:1=61" }) device.Hold(v);
            int port = device.ServeTcp(0, false);
            var manager = new ModbusManager.ModbusManager();
            var cal = new Reader("calculated");
            var plain = new Reader("127.0.0.1", port, 5, new ushort[] { 1, 2 }, new byte[] { 3, 4 });
            var targeted = new Reader("127.0.0.1", port, 6, new ushort[] { 1 }, new byte[] { 3 }, "device 6");
            var updates = Collect(cal, plain, targeted);
            // A null entry sits among the workers, and the test expects Start and Stop to run past
            // it without failing.
            manager.Workers.AddRange(new[] { cal, null, plain, targeted });
            manager.Start();
            // This wait allows at least one poll from each of the three workers.
            Thread.Sleep(3600);

            var seen = Taken(updates);
            ValueUpdateArgs calUpdate = seen.First(v => v.Mode == ModbusMode.CAL);
            Assert.Equal("calculated", calUpdate.Device);
            ValueUpdateArgs five = seen.First(v => v.Mode == ModbusMode.TCP && v.DeviceAddress == 5);
            Assert.Equal("127.0.0.1", five.IPAddress);
            Assert.Equal(new ushort[] { 1, 2 }, five.RegAdrs);
            Assert.Equal(new ushort[] { 51, 52 }, five.Results.Select(r => r.reg_val));
            Assert.Equal(ReadModbusTCP.ReadModbus_Master.ERROR_MESSAGE.NORMAL, five.DeviceError);
            // A reader built without a device name reports Device as null; the targeted reader
            // below reports its name instead.
            Assert.Null(five.Device);
            ValueUpdateArgs six = seen.First(v => v.Mode == ModbusMode.TCP && v.DeviceAddress == 6);
            Assert.Equal("device 6", six.Device);
            Assert.Equal(61, six.Results[0].reg_val);

            manager.Stop();
            // This short pause lets a poll already in flight finish, and its updates are thrown
            // away. The wait after it is nearly as long as the 3600 ms that sufficed above and
            // must bring nothing new.
            Thread.Sleep(300);
            Taken(updates);
            Thread.Sleep(3300);
            Assert.Empty(Taken(updates));
            device.Stop();
        }

        [Fact]
        public void RtuModeReportsEachSlaveWithItsTargetDevice()
        {
            using (var link = new SerialLink())
            {
                var device = new DeviceStandIn.DeviceStandIn();
                // Slaves 2 and 3 both hold register 7 with different values, so a reply attributed
                // to the wrong slave shows up as a wrong value.
                foreach (string held in new[] { "2:7=70", "3:7=71", "3:8=81" }) device.Hold(held);
                device.ServeSerial(link.B, false);
                // Slave 3 is listed before slave 2, and the assertions below expect Devices and
                // ResultSerial to keep this order rather than sort by address.
                var infos = new[]
                {
                    new SerialDeviceInfo { SlaveAddress = 3, RegisterAddresses = new ushort[] { 7, 8 }, RegisterTypes = new byte[] { 3, 3 }, TargetDevice = "third" },
                    new SerialDeviceInfo { SlaveAddress = 2, RegisterAddresses = new ushort[] { 7 }, RegisterTypes = new byte[] { 4 }, TargetDevice = "second" },
                };
                var reader = new Reader(new SerialPort(link.A, 9600), infos);
                var updates = Collect(reader);
                reader.Start();
                Thread.Sleep(3500);
                reader.Stop();
                // The last update is taken because it follows at least one complete round over
                // both slaves.
                ValueUpdateArgs v = Taken(updates).Last();
                Assert.Equal(ModbusMode.RTU, v.Mode);
                Assert.Equal(link.A, v.SerialPort);
                Assert.Equal(new object[] { "third", "second" }, v.Devices);
                Assert.Equal(new byte[] { 3, 2 }, v.ResultSerial.Select(r => r.slave_id));
                // For example, slave 3 registers 7 and 8 hold 71 and 81, while slave 2 register 7
                // holds 70.
                Assert.Equal(new ushort[] { 71, 81 }, v.ResultSerial[0].reg.Select(r => r.reg_val));
                Assert.Equal(70, v.ResultSerial[1].reg[0].reg_val);
                device.Stop();
            }
        }

        [Fact]
        public void AsciiModulesAnswerOverSerialAndTcp()
        {
            using (var link = new SerialLink())
            using (var slowLink = new SerialLink())
            {
                var device = new DeviceStandIn.DeviceStandIn();
                device.Hold("ascii:1=1.234,-5.5,0,12,-0.001,7,8,-99.999");
                device.Hold("ascii:2=2,4,6,8,-1,-3,-5,-7");
                device.ServeSerial(link.B, true);
                int port = device.ServeTcp(0, true);
                // A module whose reply comes in two pieces, as over a slow line.
                var slowModule = new SerialPort(slowLink.B, 9600);
                slowModule.Open();
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            // ReadTo blocks until a carriage return arrives and drops it, leaving
                            // "#01" for AnswerAscii. Closing the port at the end makes the read
                            // throw, and the catch ends this thread.
                            string reply = device.AnswerAscii(slowModule.ReadTo("\r"));
                            // Module 1's reply is 58 characters: ">", eight 7-character values and
                            // "\r". Cutting after 30 characters ends the first piece one character
                            // into the fifth value, so the reader must join the two pieces.
                            slowModule.Write(reply.Substring(0, 30));
                            Thread.Sleep(200);
                            slowModule.Write(reply.Substring(30));
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
                // The trailing true makes these readers poll ASCII modules. The serial readers
                // report Mode ASRTU and the TCP reader reports ASTCP, as the assertions below
                // check.
                var serial = new Reader(new SerialPort(link.A, 9600), new[]
                {
                    new SerialDeviceInfo { SlaveAddress = 1, TargetDevice = "rtu module" },
                    new SerialDeviceInfo { SlaveAddress = 2, TargetDevice = "second module" },
                    new SerialDeviceInfo { SlaveAddress = 3, TargetDevice = "silent module" },
                }, true);
                var slow = new Reader(new SerialPort(slowLink.A, 9600), new[] { new SerialDeviceInfo { SlaveAddress = 1, TargetDevice = "slow module" } }, true);
                // The register lists are null, because only the module address selects its eight
                // values.
                var tcp = new Reader("127.0.0.1", port, 1, null, null, "tcp module", true);
                var updates = Collect(serial, slow, tcp);
                serial.Start();
                slow.Start();
                tcp.Start();
                // Two ticks: module 3 never answers, and the port it leaves open polls again.
                Thread.Sleep(6600);
                serial.Stop();
                slow.Stop();
                tcp.Stop();
                slowModule.Close();
                var seen = Taken(updates);
                var expected = new[] { "1.234", "-5.5", "0", "12", "-0.001", "7", "8", "-99.999" };
                var fromSerial = seen.Where(v => v.Mode == ModbusMode.ASRTU).ToList();
                // At least two updates per answering module show that polling continued after
                // silent module 3 went unanswered.
                Assert.True(fromSerial.Count(v => v.Device.Equals("rtu module")) >= 2);
                Assert.All(fromSerial.Where(v => v.Device.Equals("rtu module") || v.Device.Equals("slow module")), v => Assert.Equal(expected, v.ResultAsRTU));
                Assert.True(fromSerial.Count(v => v.Device.Equals("second module")) >= 2);
                Assert.All(fromSerial.Where(v => v.Device.Equals("second module")), v => Assert.Equal(new[] { "2", "4", "6", "8", "-1", "-3", "-5", "-7" }, v.ResultAsRTU));
                Assert.True(fromSerial.Count(v => v.Device.Equals("slow module")) >= 2);
                // A module that never answers raises no update at all, not even an empty one.
                Assert.DoesNotContain(fromSerial, v => v.Device.Equals("silent module"));
                ValueUpdateArgs fromTcp = seen.First(v => v.Mode == ModbusMode.ASTCP);
                Assert.Equal("tcp module", fromTcp.Device);
                Assert.Equal(expected, fromTcp.ResultAsTCP);
                device.Stop();
            }
        }

        [Fact]
        public void AsciiTcpPollClosesItsConnectionAndFailsOnACutReply()
        {
            // The test plays the module itself, so it can check the exact bytes getData sends and
            // how it ends the connection.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var module = new ASTCP("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, 1);
            Task<List<string>> poll = Task.Run(() => module.getData());
            using (TcpClient answered = listener.AcceptTcpClient())
            {
                NetworkStream stream = answered.GetStream();
                byte[] command = new byte[4];
                stream.ReadExactly(command);
                // The command is "#" followed by the address as two hex digits and a carriage
                // return.
                Assert.Equal("#01\r", Encoding.ASCII.GetString(command));
                stream.Write(Encoding.ASCII.GetBytes(">+01.000+02.000+03.000+04.000+05.000+06.000+07.000-08.500\r"));
                Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7", "-8.5" }, poll.Result);
                stream.ReadTimeout = 2000;
                // A read returning 0 bytes means the peer closed, which shows getData dropped its
                // connection after the reply.
                Assert.Equal(0, stream.Read(command, 0, 4));
            }

            poll = Task.Run(() => module.getData());
            using (TcpClient cut = listener.AcceptTcpClient())
                cut.GetStream().Write(Encoding.ASCII.GetBytes(">+01.0"));
            // Wait wraps the IOException thrown inside getData in an AggregateException.
            var failure = Assert.Throws<AggregateException>(() => poll.Wait(3000));
            Assert.IsType<IOException>(failure.InnerException);
            listener.Stop();
        }

        [Fact]
        public void MySqlManagerPicksValuesThenStatuses()
        {
            using (var connection = new MySqlConnection(MySqlServer))
            {
                connection.Open();
                // with_status pairs each value column with a status column, and its second row is
                // the one the expected results below come from; without_status has plain integer
                // columns only.
                new MySqlCommand(@"DROP TABLE IF EXISTS with_status, without_status;
                    CREATE TABLE with_status (id INT, v1 FLOAT, s1 INT, v2 FLOAT, s2 INT);
                    INSERT INTO with_status VALUES (1, 1.5, 0, 2.5, 0), (2, 3.5, 1, 4.5, 2);
                    CREATE TABLE without_status (id INT, a INT, b INT, c INT);
                    INSERT INTO without_status VALUES (7, 10, 20, 30);", connection).ExecuteNonQuery();
            }
            var withStatus = new MySQLManager("127.0.0.1", "3306", "tester", "tester", "with_status", "instruments_test", new ushort[] { 1, 0 }, true);
            // Indexes 1 and 0 select v2 = 4.5 and v1 = 3.5 from the row with id 2, followed by
            // their statuses s2 = 2 and s1 = 1.
            Assert.Equal(new[] { "4.5", "3.5", "2", "1" }, withStatus.getData());
            var withoutStatus = new MySQLManager("127.0.0.1", "3306", "tester", "tester", "without_status", "instruments_test", new ushort[] { 2, 0 }, false);
            // Without status columns, index 2 selects c = 30 and index 0 selects a = 10, and each
            // status comes back as "1".
            Assert.Equal(new[] { "30", "10", "1", "1" }, withoutStatus.getData());
            var pastTheRow = new MySQLManager("127.0.0.1", "3306", "tester", "tester", "with_status", "instruments_test", new ushort[] { 1, 2 }, true);
            // Index 2 lies past the two value columns; the expected result is thirty "0" strings
            // rather than an exception, and the same result is expected when the server cannot be
            // reached on port 1.
            Assert.Equal(Enumerable.Repeat("0", 30), pastTheRow.getData());
            var unreachable = new MySQLManager("127.0.0.1", "1", "tester", "tester", "with_status", "instruments_test", new ushort[] { 0 }, true);
            Assert.Equal(Enumerable.Repeat("0", 30), unreachable.getData());

            // Start is never called here, yet an update is expected within 3500 ms, so this
            // constructor is expected to begin polling by itself.
            var reader = new Reader("127.0.0.1", "3306", "tester", "tester", "with_status", "instruments_test", new ushort[] { 0 }, null, "mysql device", "True");
            var updates = Collect(reader);
            Thread.Sleep(3500);
            reader.Stop();
            ValueUpdateArgs v = Taken(updates).First();
            Assert.Equal(ModbusMode.MySQL, v.Mode);
            Assert.Equal("mysql device", v.Device);
            // Index 0 selects v1 = 3.5 and its status s1 = 1 from the row with id 2.
            Assert.Equal(new[] { "3.5", "1" }, v.ResultMySQL);
        }

        [Fact]
        public void SqlManagerGivesThirtyZerosWhenTheServerIsUnreachable()
        {
            var manager = new SQLManager("127.0.0.1,1", "sa", "none", "values", "plant", new ushort[] { 0 }, true);
            Assert.Equal(Enumerable.Repeat("0", 30), manager.getData());
        }
    }
}
