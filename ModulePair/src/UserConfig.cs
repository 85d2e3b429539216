/*
 * Keeps a user's serial-port settings, modules and probe-to-register pairings, and saves or loads
 * them as XML. Live SerialPort objects sit in SerialPorts, which is never written to XML, while
 * SerialPortConfigs holds their saved settings keyed by port name. AddSerialPort and
 * RemoveSerialPort keep the two lists in step, and BuildSerialPorts turns saved configs back into
 * SerialPort objects after LoadConfig or Clone. RemovePaired hands a pairing's register and probe
 * back to their owners' lists before dropping the pairing.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;


namespace ModulePair
{
    /// <summary>
    /// 用户的设置
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlRoot("User Configuration")]
    public class UserConfig
    {
        /// <summary>
        /// 已经开启的串口
        /// </summary>
        [NonSerialized]
        [System.Xml.Serialization.XmlIgnore]
        public List<SerialPort> SerialPorts;
        /// <summary>
        /// 各串口配置
        /// </summary>
        public List<SerialPortConfig> SerialPortConfigs;
        /// <summary>
        /// 各模块列表
        /// </summary>
        [System.Xml.Serialization.XmlElement("Module Lists")]
        public List<Module> ModuleList { get; set; }
        /// <summary>
        /// 测量记录列表
        /// </summary>
        [System.Xml.Serialization.XmlElement("Paired List")]
        public List<Paired> PairedList { get; set; }
        /// <summary>
        /// 初始化
        /// </summary>
        public UserConfig()
        {
            // All four lists start empty so every method can add or search without null checks.
            this.ModuleList = new List<Module>();
            this.PairedList = new List<Paired>();
            this.SerialPorts = new List<SerialPort>();
            SerialPortConfigs = new List<SerialPortConfig>();
        }
        /// <summary>
        /// 删除一个绑定
        /// </summary>
        public void RemovePaired(Paired paired)
        {
            // The register goes back onto its owning device's list and the probe back into its
            // tower's pool before the pairing is dropped, while the pairing still holds both
            // references.
            paired.Register.OwnerDevice.RegistersList.Add(paired.Register);
            paired.Sensor.OwnerTower.ProbePool.ProbesList.Add(paired.Sensor);
            this.PairedList.Remove(paired);
        }
        /// <summary>
        /// 添加一个串口
        /// </summary>
        public void AddSerialPort(SerialPort Port)
        {
            // The port is appended even if the list already holds it, since List.Add allows
            // duplicates.
            SerialPorts.Add(Port);
            SerialPortConfig config;
            bool isNew = false;
            // Only the first config with a matching name is reused. For example, if a COM3 config
            // at 115200 exists and a COM3 port at 9600 is added, that config becomes 9600 and no
            // second entry is made.
            if (SerialPortConfigs.Where(cfg => cfg.PortName == Port.PortName).ToArray().Length!=0)
            {
                config = SerialPortConfigs.Where(cfg => cfg.PortName == Port.PortName).ToArray()[0];
            }
            else
            {
                config = new SerialPortConfig();
                config.PortName = Port.PortName;
                isNew = true;
            }
            config.BaudRate = Port.BaudRate;
            config.DataBits = Port.DataBits;
            config.Parity = Port.Parity;
            config.StopBits = Port.StopBits;
            // A new config is added only after its fields are filled, while an existing one is
            // updated in place.
            if (isNew)
                SerialPortConfigs.Add(config);
        }
        /// <summary>
        /// 移除一个串口
        /// </summary>
        public void RemoveSerialPort(SerialPort Port)
        {
            SerialPorts.Remove(Port);
            // Only the first config whose name matches is removed, so the port's settings are no
            // longer saved.
            if (SerialPortConfigs.Where(cfg => cfg.PortName == Port.PortName).ToArray().Length != 0)
            {
                var config = SerialPortConfigs.Where(cfg => cfg.PortName == Port.PortName).ToArray()[0];
                SerialPortConfigs.Remove(config);
            }
        }
        /// <summary>
        /// 根据配置生成串口
        /// </summary>
        public void BuildSerialPorts()
        {
            // Configs to drop are collected here and removed after the loop, because removing from
            // SerialPortConfigs while enumerating it would throw InvalidOperationException.
            var All_to_remove = new List<SerialPortConfig>();
            foreach (var cfg in this.SerialPortConfigs)
            {
                // A config with no port name cannot build a SerialPort, so it is discarded.
                if (cfg.PortName == null)
                {
                    All_to_remove.Add(cfg);
                }
                else
                {
                    // The list is recreated if it is null so the name check and Add below work.
                    if (this.SerialPorts == null) this.SerialPorts = new List<SerialPort>();
                    // Ports already present by name are skipped, so repeated calls do not create
                    // duplicates.
                    if (this.SerialPorts.Select(port => port.PortName).Contains(cfg.PortName))
                    {
                        continue;
                    }
                    else
                    {
                        // The SerialPort is only constructed with the saved settings and is not
                        // opened here.
                        var p = new SerialPort(cfg.PortName, cfg.BaudRate, cfg.Parity, cfg.DataBits, cfg.StopBits);
                        this.SerialPorts.Add(p);
                    }
                }
            }
            foreach (var cfg in All_to_remove)
            {
                this.SerialPortConfigs.Remove(cfg);
            }
        }
        /// <summary>
        /// 克隆这个对象
        /// </summary>
        public UserConfig Clone()
        {
            var copy = new UserConfig();
            // The copy gets the same config objects rather than SerialPortConfig.Clone copies, so
            // editing a config through one UserConfig changes it in the other. Modules and
            // pairings are not copied.
            foreach (var cfg in SerialPortConfigs)
                copy.SerialPortConfigs.Add(cfg);
            // The copy's own SerialPort objects are created from those configs, separate from this
            // object's ports.
            copy.BuildSerialPorts();
            return copy;
        }
        /// <summary>
        /// Reads a file written by SaveConfig into this object, then builds its serial ports.
        /// </summary>
        public void LoadConfig(string FilePath)
        {
            UserConfig loaded = FileManagement.FileManagement.ReadFromXmlFile<UserConfig>(FilePath);
            // The three saved lists replace this object's lists, but the existing SerialPorts list
            // is kept.
            this.SerialPortConfigs = loaded.SerialPortConfigs;
            this.ModuleList = loaded.ModuleList;
            this.PairedList = loaded.PairedList;
            // Because SerialPorts was kept, ports are built only for loaded names that are not
            // already open.
            BuildSerialPorts();
        }
        public void SaveConfig(string FilePath)
        {
            // StreamWriter overwrites the file, and XmlSerializer writes only public members that
            // are not marked XmlIgnore, so the live SerialPorts list is left out.
            using (var writer = new System.IO.StreamWriter(FilePath))
                new System.Xml.Serialization.XmlSerializer(typeof(UserConfig)).Serialize(writer, this);
        }
        /// <summary>
        /// 模块列表
        /// </summary>
        [Serializable]
        public class Module
        {
            /// <summary>
            /// 指示是分组中的第几个
            /// </summary>
            [System.Xml.Serialization.XmlIgnore]
            public byte GroupIndex { get; set; }
            /// <summary>
            /// 指示道杆中的第几个
            /// </summary>
            [System.Xml.Serialization.XmlIgnore]
            public byte ProbeIndex { get; set; }
            /// <summary>
            /// 指示是设备中的第几个
            /// </summary>
            [System.Xml.Serialization.XmlIgnore]
            public byte DeviceIndex { get; set; }
            /// <summary>
            /// 指示是设备上的第几个
            /// </summary>
            [System.Xml.Serialization.XmlIgnore]
            public UInt16 RegisterIndex { get; set; }
            /// <summary>
            /// 名称
            /// </summary>
            [System.Xml.Serialization.XmlIgnore]
            public string Name { get; set; }
            /// <summary>
            /// Every Module property is marked XmlIgnore, so a saved Module carries none of these
            /// values.
            /// </summary>
            [System.Xml.Serialization.XmlIgnore]
            public string ID { get; set; }
            public Module()
            {
            }
        }
        /// <summary>
        /// 记录
        /// </summary>
        [Serializable]
        public class Paired
        {
            [System.Xml.Serialization.XmlIgnore]
            private int index;
            [System.Xml.Serialization.XmlIgnore]
            private Device device;
            [System.Xml.Serialization.XmlIgnore]
            private Device.Registers.Register x_register;
            [System.Xml.Serialization.XmlIgnore]
            public Tower Tower;
            [System.Xml.Serialization.XmlIgnore]
            private Probes.Probe probe;
            [System.Xml.Serialization.XmlIgnore]
            private string name;
            [System.Xml.Serialization.XmlElement("Index")]
            public int Index
            {
                get
                {
                    return index;
                }
                set
                {
                    index = value;
                }
            }
            [System.Xml.Serialization.XmlElement("Device")]
            public Device Device
            {
                get
                {
                    return device;
                }
                set
                {
                    device = value;
                }
            }
            [System.Xml.Serialization.XmlElement("Register")]
            public Device.Registers.Register Register
            {
                get
                {
                    return x_register;
                }
                set
                {
                    x_register = value;
                    // Setting a register also sets Device to the register's owner when it has one,
                    // so Device follows the register.
                    if (x_register.OwnerDevice != null)
                    this.Device = x_register.OwnerDevice;
                }
            }
            [System.Xml.Serialization.XmlElement("Sensor")]
            public Probes.Probe Sensor
            {
                get
                {
                    return probe;
                }
                set
                {
                    probe = value;
                }
            }
            [System.Xml.Serialization.XmlElement("Name")]
            public string Name
            {
                get
                {
                    // Each part falls back to "Unknown" when its object is missing.
                    string dev_str = "Unknown";
                    string reg_str = "Unknown";
                    string pro_str = "Unknown";
                    if (device != null)
                    {

                        // The device's alias is preferred and its name is used only when the alias
                        // is an empty string.
                        if (device.Alias == "")
                        {
                            dev_str = device.Name;
                        }
                        else
                        {
                            dev_str = device.Alias;
                        }
                    }
                    if (x_register != null)
                    {
                        reg_str = x_register.Name;
                    }
                    if (probe != null)
                    {
                        pro_str = probe.Name;
                    }
                    // For example, a device with alias "" and name "D1", register "R3" and no
                    // probe gives "D1·R3 : Unknown".
                    return dev_str + "·" + reg_str + " : " + pro_str;
                }
                set
                {
                    name = value;
                }
            }
            public Paired(Probes.Probe Probe, Device.Registers.Register Register)
            {
                // Register is set through its property so Device is filled from the register's
                // owner, and Tower is taken from the probe's owner.
                this.Register = Register;
                this.Sensor = Probe;
                this.Tower = Probe.OwnerTower;
            }
            /// <summary>
            /// XmlSerializer needs a public parameterless constructor to create Paired objects when
            /// reading.
            /// </summary>
            public Paired()
            {
            }
        }
        /// <summary>
        /// 串口的配置
        /// </summary>
        [Serializable]
        public class SerialPortConfig
        {
            /// <summary>
            /// These public fields are written to XML directly, and PortName is preset to "COM1"
            /// for a newly made config.
            /// </summary>
            public string PortName = "COM1";
            public int BaudRate;
            public int DataBits;
            public System.IO.Ports.Parity Parity;
            public System.IO.Ports.StopBits StopBits;
            /// <summary>
            /// 克隆自身
            /// </summary>
            public SerialPortConfig Clone()
            {
                // All five fields are strings or value types, so the clone can be changed without
                // affecting the original.
                var cfg = new SerialPortConfig();
                cfg.PortName = PortName;
                cfg.BaudRate = BaudRate;
                cfg.DataBits = DataBits;
                cfg.Parity = Parity;
                cfg.StopBits = StopBits;
                return cfg;
            }
        }
    }
}
