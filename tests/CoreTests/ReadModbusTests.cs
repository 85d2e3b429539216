/*
 * Exercises the Modbus pollers end to end against a DeviceStandIn device: ReadModbus_Master over
 * TCP on a loopback port, and ReadModbusSerial over a linked pty pair. Each test loads the device
 * with values and starts the poller's blocking Run loop on a background thread. It then sleeps
 * long enough for several poll cycles and checks the values and status codes read back through
 * Monitor. Failures come from unheld addresses, a stopped device, a missing slave or mismatched
 * data type lists, and every test stops the poller and joins its thread so a stuck loop fails.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using ReadModbusTCP;
using Xunit;

namespace CoreTests
{
    public class ReadModbusTests
    {
        /// <summary>
        /// Holds each entry, such as "1:3=33", on a fresh device and serves it over TCP on port 0,
        /// so the OS picks a free port, which comes back through port; the caller must Stop the
        /// device.
        /// </summary>
        private static DeviceStandIn.DeviceStandIn Device(out int port, params string[] values)
        {
            var device = new DeviceStandIn.DeviceStandIn();
            foreach (string v in values) device.Hold(v);
            port = device.ServeTcp(0, false);
            return device;
        }

        /// <summary>
        /// A background thread cannot keep the test process alive if a loop never returns; tests
        /// join the returned thread to prove the loop ended.
        /// </summary>
        private static Thread Start(Action run)
        {
            var thread = new Thread(() => run()) { IsBackground = true };
            thread.Start();
            return thread;
        }

        /// <summary>
        /// Poll_Time 100 with an 800 ms wait allows several cycles across all four read functions
        /// before the values are sampled.
        /// </summary>
        [Fact]
        public void MasterPollsEachDataTypeUntilDisconnect()
        {
            var device = Device(out int port, "1:1=11", "1:2=0", "1:3=33", "1:4=44");
            var types = new[] { DataType.READ_COILS, DataType.READ_DISCRETE_INPUTS, DataType.READ_HOLDING_REGISTERS, DataType.READ_INPUT_REGISTERS };
            var master = new ReadModbus_Master("127.0.0.1", port, 1, new ushort[] { 1, 2, 3, 4 }, types) { Poll_Time = 100 };
            Thread run = Start(master.Run);
            Thread.Sleep(800);
            Results[] results = master.Monitor();
            // The device holds 11 at address 1, yet the coil read comes back as 1, while the
            // register reads return 33 and 44 unchanged.
            Assert.Equal(new ushort[] { 1, 0, 33, 44 }, results.Select(r => r.reg_val));
            Assert.All(results, r => Assert.Equal(REG_ERROR.NORMAL, r.reg_stat));
            Assert.Equal(ReadModbus_Master.ERROR_MESSAGE.NORMAL, master.Error_Message);
            // Requests is locked because the device's serving thread appends to it; the fifth
            // space-separated field of each logged request is taken as the address, and the first
            // four must arrive in the order 1, 2, 3, 4.
            lock (device.Requests)
                Assert.Equal(new[] { 1, 2, 3, 4 }, device.Requests.Take(4).Select(r => int.Parse(r.Split(' ')[4])));
            master.Disconnect();
            // Disconnect must make Run return; the two-second join bound turns a stuck loop into a
            // failure instead of a hang.
            Assert.True(run.Join(2000));
            device.Stop();
        }

        [Fact]
        public void MasterErrorBranches()
        {
            var device = Device(out int port, "1:1=11", "1:3=33");
            // With null data types the value at address 1 comes back as 11, not 1, so it is read
            // as a register; Retry 0 keeps a failed read from being repeated within the wait.
            var master = new ReadModbus_Master("127.0.0.1", port, 1, new ushort[] { 1, 2, 3 }, null) { Poll_Time = 100, Retry = 0 };
            var typed = new ReadModbus_Master("127.0.0.1", port, 1, new ushort[] { 2, 3 }, new[] { DataType.READ_INPUT_REGISTERS, DataType.READ_HOLDING_REGISTERS }) { Poll_Time = 100 };
            Thread run = Start(master.Run);
            Thread runTyped = Start(typed.Run);
            Thread.Sleep(800);
            Results[] results = master.Monitor();
            // Address 2 is not held, so its slot reads 32767 with ILLEGAL_ADDRESS while its
            // neighbours stay NORMAL: one bad address does not fail the whole poll.
            Assert.Equal(new ushort[] { 11, 32767, 33 }, results.Select(r => r.reg_val));
            Assert.Equal(new[] { REG_ERROR.NORMAL, REG_ERROR.ILLEGAL_ADDRESS, REG_ERROR.NORMAL }, results.Select(r => r.reg_stat));
            Assert.Equal(new[] { REG_ERROR.ILLEGAL_ADDRESS, REG_ERROR.NORMAL }, typed.Monitor().Select(r => r.reg_stat));
            typed.Disconnect();
            Assert.True(runTyped.Join(2000));

            // The slave drops the connection and comes back: the master connects again.
            device.Stop();
            Thread.Sleep(300);
            // The new device listens on the same port but holds 12 instead of 11, so a changed
            // reading shows the master reconnected on its own after 300 ms with no listener.
            device = new DeviceStandIn.DeviceStandIn();
            device.Hold("1:1=12");
            device.Hold("1:3=33");
            device.ServeTcp(port, false);
            Thread.Sleep(800);
            // results is still the array Monitor returned before the restart, so it shows 12 only
            // if the master keeps writing into that same array.
            Assert.Equal(new ushort[] { 12, 32767, 33 }, results.Select(r => r.reg_val));
            Assert.Equal(ReadModbus_Master.ERROR_MESSAGE.NORMAL, master.Error_Message);
            master.Disconnect();
            Assert.True(run.Join(2000));
            device.Stop();

            // Set reconfigures the stopped master for one address while nothing listens on the
            // port, so the next Run cannot connect.
            master.Set("127.0.0.1", port, 1, new ushort[] { 1 }, null);
            run = Start(master.Run);
            Thread.Sleep(300);
            master.Disconnect();
            Assert.True(run.Join(2000));
            // A failed connection shows on Error_Message and on each register, as 32767 with
            // status ERROR.
            Assert.Equal(ReadModbus_Master.ERROR_MESSAGE.FAILED_TO_CONNECT_SERVER, master.Error_Message);
            Assert.Equal(32767, master.Monitor()[0].reg_val);
            Assert.Equal(REG_ERROR.ERROR, master.Monitor()[0].reg_stat);

            // Two addresses with one data type must be rejected; Assert.Throws demands exactly
            // Exception, so a subtype would fail the test.
            Assert.Throws<Exception>(() => master.Set("127.0.0.1", port, 1, new ushort[] { 1, 2 }, new[] { DataType.READ_COILS }));
        }

        /// <summary>
        /// Polls over a pty pair in three groups: a valid slave-1 group, a slave ID no device
        /// answers, and a group whose data type list is shorter than its address list.
        /// </summary>
        [Fact]
        public void SerialPollsRtuSlavesAndMarksASilentSlaveAfterTheTimeout()
        {
            using (var link = new SerialLink())
            {
                var device = new DeviceStandIn.DeviceStandIn();
                device.Hold("1:10=100");
                device.Hold("1:11=0");
                // The device answers on end B while the reader opens end A; Timeout 300 with Retry
                // 0 bounds how long the silent slave 9 holds up each cycle.
                device.ServeSerial(link.B, false);
                var reader = new ReadModbusSerial.ReadModbusSerial(link.A, 9600, 8, Parity.None, StopBits.One)
                {
                    Timeout = 300, Retry = 0, Poll_Time = 100
                };
                var data = new[]
                {
                    new ReadModbusSerial.SerialData { SlaveID = 1, RegisAddress = new ushort[] { 10, 11, 12 },
                        DataTypes = new[] { ReadModbusSerial.DataType.READ_INPUT_REGISTERS, ReadModbusSerial.DataType.READ_COILS, ReadModbusSerial.DataType.READ_INPUT_REGISTERS } },
                    new ReadModbusSerial.SerialData { SlaveID = 9, RegisAddress = new ushort[] { 10 } },
                    new ReadModbusSerial.SerialData { SlaveID = 1, RegisAddress = new ushort[] { 10, 11 }, DataTypes = new[] { ReadModbusSerial.DataType.READ_COILS } },
                };
                Thread run = Start(() => reader.Run(data));
                Thread.Sleep(1500);
                ReadModbusSerial.Result[] results = reader.Monitor();
                // Address 10 as an input register gives 100, address 11 as a coil gives 0, and
                // unheld address 12 reads 32767 marked ILLEGAL_ADDRESS, while the slave itself
                // stays NORMAL.
                Assert.Equal(new ushort[] { 100, 0, 32767 }, results[0].reg.Select(r => r.reg_val));
                Assert.Equal(ReadModbusSerial.Reg_Error.ILLEGAL_ADDRESS, results[0].reg[2].reg_stat);
                Assert.Equal(ReadModbusSerial.Device_Error.NORMAL, results[0].device_error);
                // No device answers ID 9, so after the timeout the whole slave is marked ERROR and
                // its register reads 32767 with ERROR.
                Assert.Equal(ReadModbusSerial.Device_Error.ERROR, results[1].device_error);
                Assert.Equal(32767, results[1].reg[0].reg_val);
                Assert.Equal(ReadModbusSerial.Reg_Error.ERROR, results[1].reg[0].reg_stat);
                // Two addresses but one data type: the group fails as a device error on every
                // register, even though slave 1 answered the first group.
                Assert.Equal(ReadModbusSerial.Device_Error.ERROR, results[2].device_error);
                Assert.All(results[2].reg, r => Assert.Equal(ReadModbusSerial.Reg_Error.ERROR, r.reg_stat));
                reader.Stop();
                Assert.True(run.Join(3000));
                device.Stop();
            }
        }
    }
}
