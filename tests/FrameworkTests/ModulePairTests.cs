/*
 * Tests ModulePair's model of a station. ModulesManager loads probe and device templates from
 * files in the working directory, builds towers and devices as copies of them, and links probes to
 * registers through UserConfig's module and pairing lists. Links run both ways: each register
 * points at its Device and each probe at its Tower, so removing a tower or device must also drop
 * the pairings that reach it. UserConfig also keeps serial port settings, builds SerialPort
 * objects from them, and saves and loads them with the pairings.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using ModulePair;
using Xunit;
using Register = ModulePair.Device.Registers.Register;

namespace FrameworkTests
{
    public class ModulePairTests
    {
        public ModulePairTests()
        {
            // The template files are found by relative path, so tests run from the binaries
            // folder.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        }

        [Fact]
        public void ManagerLoadsProbeStoreAndDeviceTemplates()
        {
            var manager = new ModulesManager();
            // Two probe templates are loaded; the first accepts values up to 100.
            Assert.Equal(new[] { "Temperature", "pH" }, manager.ProbStore.ProbesList.Select(p => p.Name));
            Assert.Equal(100, manager.ProbStore.ProbesList[0].MaxAcceptedValue);
            // Store order is not asserted, so the names are sorted first.
            Assert.Equal(new[] { "Modbus RTU module", "Modbus TCP module" }, manager.DeviceStore.Select(d => d.Name).OrderBy(n => n));
            Device tcp = manager.DeviceStore.Single(d => d.Mode == Device.ConnectionMode.ModbusTCP);
            Assert.Equal("127.0.0.1", tcp.IPAddress);
            Assert.All(tcp.RegistersList, r => Assert.Same(tcp, r.OwnerDevice));
            Assert.Equal(typeof(short), tcp.RegistersList[1].dataType);
            tcp.RegistersList[0].dataType = typeof(short);
            Assert.Equal(typeof(short), tcp.RegistersList[0].dataType);

            manager.DeviceStore[0].Name = "changed";
            // UpdateStore reloads from the files, dropping the in-memory rename while keeping two
            // templates.
            manager.UpdateStore();
            Assert.Equal(2, manager.DeviceStore.Count);
            Assert.DoesNotContain(manager.DeviceStore, d => d.Name == "changed");
        }

        [Fact]
        public void BuildingAStation()
        {
            var manager = new ModulesManager();
            manager.AddTower("North", "T1");
            manager.AddTower("South", "T2");
            Tower north = manager.TowerPool[0];
            // Towers are numbered from 1 in the order added.
            Assert.Equal(new[] { 1, 2 }, manager.TowerPool.Select(t => t.Number));
            // Each tower gets its own copies of the store's probes, each pointing back to that
            // tower.
            Assert.NotSame(manager.ProbStore.ProbesList[0], north.ProbePool.ProbesList[0]);
            Assert.All(north.ProbePool.ProbesList, p => Assert.Same(north, p.OwnerTower));

            Device template = manager.DeviceStore.Single(d => d.Mode == Device.ConnectionMode.ModbusTCP);
            // AddDevice clones the template under the alias; the clone is marked Cloned and owns
            // fresh register copies.
            manager.AddDevice("Stack A", template);
            Device stackA = manager.DevicePool[0];
            Assert.Equal("Stack A", stackA.Alias);
            Assert.True(stackA.Cloned);
            Assert.NotSame(template.RegistersList[0], stackA.RegistersList[0]);
            Assert.Same(stackA, stackA.RegistersList[0].OwnerDevice);

            // A module on a store template records the template's store index, while one on a pool
            // device records 255; register list index 1 is stored as 2 and probe index 1 as 1.
            manager.AddModule(0, north.ProbePool.ProbesList[1], template, template.RegistersList[1]);
            manager.AddModule(1, north.ProbePool.ProbesList[1], stackA, stackA.RegistersList[0]);
            UserConfig.Module first = manager.userConfig.ModuleList[0];
            Assert.Equal(manager.DeviceStore.IndexOf(template), first.DeviceIndex);
            Assert.Equal(2, first.RegisterIndex);
            Assert.Equal(1, first.ProbeIndex);
            Assert.Equal(255, manager.userConfig.ModuleList[1].DeviceIndex);
            // RemoveModule removes by reference and RemoveModuleAt by position; together they
            // empty the two-entry list.
            manager.RemoveModule(first);
            manager.RemoveModuleAt(0);
            Assert.Empty(manager.userConfig.ModuleList);

            // Clone copies the pool deeply: new device objects with the same alias, and probes
            // owned by the cloned towers.
            ModulesManager clone = manager.Clone();
            Assert.Equal("Stack A", clone.DevicePool[0].Alias);
            Assert.NotSame(stackA, clone.DevicePool[0]);
            Assert.Equal(new[] { "T1", "T2" }, clone.TowerPool.Select(t => t.ID));
            Assert.Same(clone.TowerPool[0], clone.TowerPool[0].ProbePool.ProbesList[0].OwnerTower);

            manager.userConfig.PairedList.Add(new UserConfig.Paired(north.ProbePool.ProbesList[0], stackA.RegistersList[0]));
            manager.userConfig.PairedList.Add(new UserConfig.Paired(manager.TowerPool[1].ProbePool.ProbesList[0], stackA.RegistersList[1]));
            // One pairing uses a North probe and one a South probe, so removing North leaves one;
            // removing stackA then drops the South pairing too, because its register belongs to
            // stackA.
            manager.RemoveTower(north);
            Assert.Single(manager.userConfig.PairedList);
            Assert.DoesNotContain(north, manager.TowerPool);
            manager.RemoveDevice(stackA);
            Assert.Empty(manager.userConfig.PairedList);
            Assert.Empty(manager.DevicePool);
        }

        [Fact]
        public void PairingNamesAndGivesBackRegisterAndProbe()
        {
            var manager = new ModulesManager();
            manager.AddTower("North", "T1");
            manager.AddDevice("Stack A", manager.DeviceStore[0]);
            Device device = manager.DevicePool[0];
            // Register and probe are taken out of their lists first, to show a pairing still finds
            // its device and tower through the owner links.
            Probes.Probe probe = manager.TowerPool[0].ProbePool.ProbesList[1];
            Register register = device.RegistersList[0];
            device.RegistersList.Remove(register);
            manager.TowerPool[0].ProbePool.ProbesList.Remove(probe);

            var paired = new UserConfig.Paired(probe, register);
            Assert.Same(device, paired.Device);
            Assert.Same(manager.TowerPool[0], paired.Tower);
            // Name is alias·register : probe; with an empty alias the device's Name is used, and a
            // default Paired uses Unknown for all three parts.
            Assert.Equal("Stack A·" + register.Name + " : pH", paired.Name);
            device.Alias = "";
            Assert.Equal(device.Name + "·" + register.Name + " : pH", paired.Name);
            Assert.Equal("Unknown·Unknown : Unknown", new UserConfig.Paired().Name);

            manager.userConfig.PairedList.Add(paired);
            // RemovePaired puts the register and probe back into their owners' lists.
            manager.userConfig.RemovePaired(paired);
            Assert.Empty(manager.userConfig.PairedList);
            Assert.Contains(register, device.RegistersList);
            Assert.Contains(probe, manager.TowerPool[0].ProbePool.ProbesList);

            manager.userConfig.PairedList.Add(new UserConfig.Paired(probe, register));
            // ClearBindings answers false for null and true when it removed pairings of the given
            // device.
            Assert.False(manager.ClearBindings((Device)null));
            Assert.True(manager.ClearBindings(device));
            Assert.Empty(manager.userConfig.PairedList);
        }

        [Fact]
        public void SerialPortConfigs()
        {
            var config = new UserConfig();
            // A port name already present has its settings replaced, so 19200 wins, but
            // SerialPorts still gains one object per call, giving 3.
            config.AddSerialPort(new SerialPort("/dev/ttyS1", 9600));
            config.AddSerialPort(new SerialPort("/dev/ttyS1", 19200));
            config.AddSerialPort(new SerialPort("/dev/ttyS2", 4800, Parity.Even, 7, StopBits.Two));
            Assert.Equal(2, config.SerialPortConfigs.Count);
            Assert.Equal(19200, config.SerialPortConfigs[0].BaudRate);
            Assert.Equal(3, config.SerialPorts.Count);

            // Removing the first port object removes the /dev/ttyS1 settings.
            config.RemoveSerialPort(config.SerialPorts[0]);
            Assert.Equal("/dev/ttyS2", config.SerialPortConfigs.Single().PortName);

            config.SerialPortConfigs.Add(new UserConfig.SerialPortConfig { PortName = null });
            config.SerialPortConfigs.Add(new UserConfig.SerialPortConfig { PortName = "/dev/ttyS3", BaudRate = 1200, DataBits = 8, StopBits = StopBits.One });
            // BuildSerialPorts drops settings without a port name and, run twice, still yields one
            // port for /dev/ttyS3.
            config.BuildSerialPorts();
            config.BuildSerialPorts();
            Assert.Equal(2, config.SerialPortConfigs.Count);
            Assert.Single(config.SerialPorts, p => p.PortName == "/dev/ttyS3");

            // Clone shares the settings objects but builds port objects from them, so its first
            // port has ttyS2's 4800 baud.
            UserConfig copy = config.Clone();
            Assert.Same(config.SerialPortConfigs[0], copy.SerialPortConfigs[0]);
            Assert.Equal(new[] { "/dev/ttyS2", "/dev/ttyS3" }, copy.SerialPorts.Select(p => p.PortName));
            Assert.Empty(copy.PairedList);
            Assert.Equal(4800, copy.SerialPorts[0].BaudRate);
        }

        [Fact]
        public void SaveConfigThenLoadConfigGivesBackPortsAndPairings()
        {
            var tcp = new Device(1, "Gas analyser", IPAddress.Parse("127.0.0.1"), 502, 1000);
            tcp.RegistersList = new Device.Registers(new Register(3, 7, "CO"));
            var serial = new Device(2, "Flow meter", "/dev/ttyS4", 9600, 8, Parity.None, StopBits.One);
            serial.RegistersList = new Device.Registers(new Register(4, 9, "Flow"));
            var probes = new Probes(new Probes.Probe("Carbon monoxide", "ppm"));
            probes.ProbesList.Add(new Probes.Probe("Flow", "m3/h"));

            var config = new UserConfig();
            config.AddSerialPort(new SerialPort("/dev/ttyS4", 9600));
            config.PairedList.Add(new UserConfig.Paired(probes.ProbesList[0], tcp.RegistersList[0]));
            config.PairedList.Add(new UserConfig.Paired(probes.ProbesList[1], serial.RegistersList[0]));
            string file = Path.GetTempFileName();
            // The saved file carries both pairings, with enough device data to rebuild a TCP and
            // an RTU device on load.
            config.SaveConfig(file);

            var loaded = new UserConfig();
            loaded.LoadConfig(file);
            File.Delete(file);
            Assert.Equal("/dev/ttyS4", loaded.SerialPortConfigs.Single().PortName);
            Assert.Equal(9600, loaded.SerialPorts.Single().BaudRate);
            // Pairings come back in saved order with their device, register and probe names, plus
            // the TCP address and RTU port.
            Assert.Equal(new[] { "Gas analyser", "Flow meter" }, loaded.PairedList.Select(p => p.Device.Name));
            Assert.Equal(new[] { "CO", "Flow" }, loaded.PairedList.Select(p => p.Register.Name));
            Assert.Equal(new[] { "Carbon monoxide", "Flow" }, loaded.PairedList.Select(p => p.Sensor.Name));
            Assert.Equal("127.0.0.1", loaded.PairedList[0].Device.IPAddress);
            Assert.Equal("/dev/ttyS4", loaded.PairedList[1].Device.ModbusRtuConfiguration.PortName);
        }
    
        [Fact]
        public void DeviceModesAddressesAndRegisterEvents()
        {
            IPAddress local = IPAddress.Parse("127.0.0.2");
            var networked = new[]
            {
                new Device(1, "tcp", local, 502, 1000),
                new Device(1, "ascii tcp", local, 4001, 1000, true),
                new Device(1, "sql", local, 1433, 1000, "db", "server", "user", "pass", "table", "True"),
                new Device(1, "mysql", local, 3306, 1000, "db", "user", "pass", "table", "False"),
                new Device(1, "calc", local, 1000),
            };
            // The constructor's shape picks the mode: the TCP form, the same with true for ASCII,
            // the SQL Server and MySQL forms with their extra strings, and a form without a port
            // for Calculate.
            Assert.Equal(new[] { Device.ConnectionMode.ModbusTCP, Device.ConnectionMode.AsciiTCP, Device.ConnectionMode.SQLServer,
                Device.ConnectionMode.MySQL, Device.ConnectionMode.Calculate }, networked.Select(d => d.Mode).ToArray());
            Assert.Equal("server", networked[2].SqlConfiguration.serverName);
            Assert.Equal("False", networked[3].MySqlConfiguration.queryWithStatus);
            // The error file is cleared first, so the later count sees only this test's entries.
            ErrorLogger.ErrorLogger.DeleteFile();
            foreach (Device d in networked)
            {
                Assert.Equal("127.0.0.2", d.IPAddress);
                d.IPAddress = "127.0.0.3";
                Assert.Equal("127.0.0.3", d.IPAddress);
                d.IPAddress = "not an address";
                Assert.Equal("127.0.0.1", d.IPAddress);
            }
            // The pattern matches a dd/dd/dddd date followed by a space, once per logged error.
            Assert.Equal(5, System.Text.RegularExpressions.Regex.Matches(File.ReadAllText("err.ldx"), @"\d\d/\d\d/\d{4} ").Count);
            ErrorLogger.ErrorLogger.DeleteFile();

            var rtu = new Device(3, "rtu", "/dev/ttyS5", 9600, 8, Parity.None, StopBits.One);
            var asciiRtu = new Device(4, "ascii rtu", "/dev/ttyS5", 9600, 8, Parity.None, StopBits.One, true);
            Assert.Equal(Device.ConnectionMode.ModbusRTU, rtu.Mode);
            Assert.Equal(Device.ConnectionMode.AsciiRTU, asciiRtu.Mode);
            Assert.Equal("/dev/ttyS5", asciiRtu.AsciiRTUConfiguration.PortName);
            // A serial device has no address: it reads empty and ignores the setter.
            rtu.IPAddress = "127.0.0.3";
            Assert.Equal("", rtu.IPAddress);

            // The first register is built with gain 2, and its DataType reads as "ushort".
            rtu.RegistersList = new Device.Registers(new[] { new Register(3, 5, "A", 2, 1), new Register(3, 6, "B") });
            // Clone shares the RTU settings object but copies the registers, which point at the
            // copy as owner.
            Device copy = rtu.Clone();
            Assert.Same(rtu.ModbusRtuConfiguration, copy.ModbusRtuConfiguration);
            Assert.Equal(3, copy.Address);
            Assert.NotSame(rtu.RegistersList[0], copy.RegistersList[0]);
            Assert.Same(copy, copy.RegistersList[0].OwnerDevice);
            Assert.Equal(2, copy.RegistersList[0].Gain);
            Assert.Equal("ushort", copy.RegistersList[0].DataType);
            Assert.Equal(new ushort[] { 5, 6 }, rtu.RegistersList.Addresses);

            Register register = rtu.RegistersList[0];
            register.Status = "ok";
            register.Mode = Device.ConnectionMode.ModbusRTU;
            Register.RegisterEventArgs seen = null;
            // ValueChanged passes the new value with the register's Status and Mode, and
            // PresentValue follows Value.
            register.ValueChanged += (sender, e) => seen = e;
            register.Value = 4.5f;
            Assert.Equal(4.5f, seen.Value);
            Assert.Equal("ok", seen.Status);
            Assert.Equal(Device.ConnectionMode.ModbusRTU, seen.Mode);
            Assert.Equal(4.5f, register.PresentValue);
            // ResetEvent detaches the handlers, so the next change reaches nobody.
            register.ResetEvent();
            seen = null;
            register.Value = 5;
            Assert.Null(seen);
        }
    }
}
