using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using ModbusManager;
using MySql.Data.MySqlClient;
using Xunit;
using ValueUpdateArgs = ModbusManager.Reader.ValueUpdateArgs;
using SerialDeviceInfo = ModbusManager.Reader.SerialDeviceInfo;

namespace CoreTests
{
    public class ModbusManagerTests
    {
        private const string MySqlServer = "server=127.0.0.1;port=3306;database=instruments_test;user=tester;password=tester";

        private static List<ValueUpdateArgs> Collect(params Reader[] readers)
        {
            var updates = new List<ValueUpdateArgs>();
            foreach (Reader r in readers)
                r.ValueUpdated += v => { lock (updates) updates.Add(v); };
            return updates;
        }

        private static List<ValueUpdateArgs> Taken(List<ValueUpdateArgs> updates)
        {
            lock (updates) { var copy = updates.ToList(); updates.Clear(); return copy; }
        }

        [Fact]
        public void ManagerStartsAndStopsEveryWorkerInTcpAndCalModes()
        {
            var device = new DeviceStandIn.DeviceStandIn();
            foreach (string v in new[] { "5:1=51", "5:2=52", "6:1=61" }) device.Hold(v);
            int port = device.ServeTcp(0, false);
            var manager = new ModbusManager.ModbusManager();
            var cal = new Reader("calculated");
            var plain = new Reader("127.0.0.1", port, 5, new ushort[] { 1, 2 }, new byte[] { 3, 4 });
            var targeted = new Reader("127.0.0.1", port, 6, new ushort[] { 1 }, new byte[] { 3 }, "device 6");
            var updates = Collect(cal, plain, targeted);
            manager.Workers.AddRange(new[] { cal, null, plain, targeted });
            manager.Start();
            Thread.Sleep(3600);

            var seen = Taken(updates);
            ValueUpdateArgs calUpdate = seen.First(v => v.Mode == ModbusMode.CAL);
            Assert.Equal("calculated", calUpdate.Device);
            ValueUpdateArgs five = seen.First(v => v.Mode == ModbusMode.TCP && v.DeviceAddress == 5);
            Assert.Equal("127.0.0.1", five.IPAddress);
            Assert.Equal(new ushort[] { 1, 2 }, five.RegAdrs);
            Assert.Equal(new ushort[] { 51, 52 }, five.Results.Select(r => r.reg_val));
            Assert.Equal(ReadModbusTCP.ReadModbus_Master.ERROR_MESSAGE.NORMAL, five.DeviceError);
            Assert.Null(five.Device);
            ValueUpdateArgs six = seen.First(v => v.Mode == ModbusMode.TCP && v.DeviceAddress == 6);
            Assert.Equal("device 6", six.Device);
            Assert.Equal(61, six.Results[0].reg_val);

            manager.Stop();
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
                foreach (string held in new[] { "2:7=70", "3:7=71", "3:8=81" }) device.Hold(held);
                device.ServeSerial(link.B, false);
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
                ValueUpdateArgs v = Taken(updates).Last();
                Assert.Equal(ModbusMode.RTU, v.Mode);
                Assert.Equal(link.A, v.SerialPort);
                Assert.Equal(new object[] { "third", "second" }, v.Devices);
                Assert.Equal(new byte[] { 3, 2 }, v.ResultSerial.Select(r => r.slave_id));
                Assert.Equal(new ushort[] { 71, 81 }, v.ResultSerial[0].reg.Select(r => r.reg_val));
                Assert.Equal(70, v.ResultSerial[1].reg[0].reg_val);
                device.Stop();
            }
        }

        [Fact]
        public void AsciiModulesAnswerOverSerialAndTcp()
        {
            using (var link = new SerialLink())
            {
                var device = new DeviceStandIn.DeviceStandIn();
                device.Hold("ascii:1=1.234,-5.5,0,12,-0.001,7,8,-99.999");
                device.ServeSerial(link.B, true);
                int port = device.ServeTcp(0, true);
                var serial = new Reader(new SerialPort(link.A, 9600), new[] { new SerialDeviceInfo { SlaveAddress = 1, TargetDevice = "rtu module" } }, true);
                var tcp = new Reader("127.0.0.1", port, 1, null, null, "tcp module", true);
                var updates = Collect(serial, tcp);
                serial.Start();
                tcp.Start();
                Thread.Sleep(3600);
                serial.Stop();
                tcp.Stop();
                var seen = Taken(updates);
                var expected = new[] { "1.234", "-5.5", "0", "12", "-0.001", "7", "8", "-99.999" };
                ValueUpdateArgs fromSerial = seen.First(v => v.Mode == ModbusMode.ASRTU && v.ResultAsRTU.Count > 0);
                Assert.Equal("rtu module", fromSerial.Device);
                Assert.Equal(expected, fromSerial.ResultAsRTU);
                ValueUpdateArgs fromTcp = seen.First(v => v.Mode == ModbusMode.ASTCP);
                Assert.Equal("tcp module", fromTcp.Device);
                Assert.Equal(expected, fromTcp.ResultAsTCP);
                device.Stop();
            }
        }

        [Fact]
        public void MySqlManagerPicksValuesThenStatuses()
        {
            using (var connection = new MySqlConnection(MySqlServer))
            {
                connection.Open();
                new MySqlCommand(@"DROP TABLE IF EXISTS with_status, without_status;
                    CREATE TABLE with_status (id INT, v1 FLOAT, s1 INT, v2 FLOAT, s2 INT);
                    INSERT INTO with_status VALUES (1, 1.5, 0, 2.5, 0), (2, 3.5, 1, 4.5, 2);
                    CREATE TABLE without_status (id INT, a INT, b INT, c INT);
                    INSERT INTO without_status VALUES (7, 10, 20, 30);", connection).ExecuteNonQuery();
            }
            var withStatus = new MySQLManager("127.0.0.1", "3306", "tester", "tester", "with_status", "instruments_test", new ushort[] { 1, 0 }, true);
            Assert.Equal(new[] { "4.5", "3.5", "2", "1" }, withStatus.getData());
            var withoutStatus = new MySQLManager("127.0.0.1", "3306", "tester", "tester", "without_status", "instruments_test", new ushort[] { 2, 0 }, false);
            Assert.Equal(new[] { "30", "10", "1", "1" }, withoutStatus.getData());
            var pastTheRow = new MySQLManager("127.0.0.1", "3306", "tester", "tester", "with_status", "instruments_test", new ushort[] { 1, 2 }, true);
            Assert.Equal(Enumerable.Repeat("0", 30), pastTheRow.getData());
            var unreachable = new MySQLManager("127.0.0.1", "1", "tester", "tester", "with_status", "instruments_test", new ushort[] { 0 }, true);
            Assert.Equal(Enumerable.Repeat("0", 30), unreachable.getData());

            var reader = new Reader("127.0.0.1", "3306", "tester", "tester", "with_status", "instruments_test", new ushort[] { 0 }, null, "mysql device", "True");
            var updates = Collect(reader);
            Thread.Sleep(3500);
            reader.Stop();
            ValueUpdateArgs v = Taken(updates).First();
            Assert.Equal(ModbusMode.MySQL, v.Mode);
            Assert.Equal("mysql device", v.Device);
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
