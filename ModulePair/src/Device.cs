/*
 * Describes one field device as an XML-serializable record: a name, a bus address, a connection
 * mode, one configuration object per mode and a list of registers. Each constructor with
 * parameters fills only the configuration for its own mode and sets Mode to match. The IPAddress
 * property then reads or writes the address inside whichever configuration Mode selects. Registers
 * is a list that pushes its OwnerDevice down to every register, so a register can reach its
 * device. Each Register raises ValueChanged whenever Value is written. Clone gives the copy fresh
 * registers but shares the configuration objects with the source.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using System.Xml.Serialization;

namespace ModulePair
{
	[Serializable]
	[XmlRoot("Device")]
	public class Device
	{
		/// <summary>
		/// Backing field for RegistersList; the property's setter also stamps this device as owner
		/// of the list and of every register in it.
		/// </summary>
		private Registers x_registerList;
		/// <summary>
		/// Second register list, owned by this device in the same way; Clone does not copy it.
		/// </summary>
		private Registers x_registerList_Receiver;

		/// <summary>
		/// Mode picks which configuration IPAddress reads and writes; it is stored in XML under the
		/// ModbusMode element.
		/// </summary>
		public enum ConnectionMode : byte {ModbusTCP, ModbusRTU, SQLServer, Calculate, AsciiTCP, AsciiRTU, MySQL};
		/// <summary>
		/// Set to true by Clone; constructed devices start with false.
		/// </summary>
		public bool Cloned = false;

		/// <summary>
		/// Modbus RTU over a serial port: only ModbusRtuConfiguration is created, and, as in every
		/// constructor with parameters, RegistersList stays null; only the parameterless
		/// constructor creates a register list.
		/// </summary>
		public Device(byte Address, string Name, string PortName, int Baudrate, byte DataBits, Parity Parity, StopBits StopBits)
		{
			this.Name = Name;
			this.Address = Address;
			this.ModbusRtuConfiguration = new ModbusRtuConfig();
			this.ModbusRtuConfiguration.PortName = PortName;
			this.ModbusRtuConfiguration.Baudrate = Baudrate;
			this.ModbusRtuConfiguration.DataBits = DataBits;
			this.ModbusRtuConfiguration.Parity = Parity;
			this.ModbusRtuConfiguration.StopBits = StopBits;
			this.Mode = ConnectionMode.ModbusRTU;
		}
		/// <summary>
		/// The ascii flag only selects this overload and its value is never read, so passing false
		/// still yields an AsciiRTU device.
		/// </summary>
		public Device(byte Address, string Name, string PortName, int Baudrate, byte DataBits, Parity Parity, StopBits StopBits,bool ascii)
		{
			this.Name = Name;
			this.Address = Address;
			this.AsciiRTUConfiguration = new AsciiRTUConfig();
			this.AsciiRTUConfiguration.PortName = PortName;
			this.AsciiRTUConfiguration.Baudrate = Baudrate;
			this.AsciiRTUConfiguration.DataBits = DataBits;
			this.AsciiRTUConfiguration.Parity = Parity;
			this.AsciiRTUConfiguration.StopBits = StopBits;
			this.Mode = ConnectionMode.AsciiRTU;
		}
		/// <summary>
		/// Modbus TCP: the IP address, port and connection timeout go into ModbusTcpConfiguration.
		/// </summary>
		public Device(byte Address, string Name, IPAddress IPAddress, ushort PortNumber, int ConnectionTimeout)
		{
			this.Name = Name;
			this.Address = Address;
			this.ModbusTcpConfiguration = new ModbusTcpConfig();
			this.ModbusTcpConfiguration.IPAddress = IPAddress;
			this.ModbusTcpConfiguration.PortNumber = PortNumber;
			this.ModbusTcpConfiguration.ConnectionTimeout = ConnectionTimeout;
			this.Mode = ConnectionMode.ModbusTCP;
		}
		/// <summary>
		/// As with the serial overload, the ascii flag only selects this constructor; its value is
		/// never read and the mode is always AsciiTCP.
		/// </summary>
		public Device(byte Address, string Name, IPAddress IPAddress, ushort PortNumber, int ConnectionTimeout,bool ascii)
		{
			this.Name = Name;
			this.Address = Address;
			this.AsciiTCPConfiguration = new AsciiTcpConfig();
			this.AsciiTCPConfiguration.IPAddress = IPAddress;
			this.AsciiTCPConfiguration.PortNumber = PortNumber;
			this.AsciiTCPConfiguration.ConnectionTimeout = ConnectionTimeout;
			this.Mode = ConnectionMode.AsciiTCP;
		}
		/// <summary>
		/// SQL Server: besides the network settings, it stores the database, server name,
		/// credentials, table and the status argument, which lands in queryWithStatus.
		/// </summary>
		public Device(byte Address, string Name, IPAddress IPAddress, ushort PortNumber, int ConnectionTimeout, string database, string serverName, string username, string password, string table, string status)
		{
			this.Name = Name;
			this.Address = Address;
			this.SqlConfiguration = new SqlConfig();
			this.SqlConfiguration.IPAddress = IPAddress;
			this.SqlConfiguration.PortNumber = PortNumber;
			this.SqlConfiguration.ConnectionTimeout = ConnectionTimeout;
			this.SqlConfiguration.database = database;
			this.SqlConfiguration.serverName = serverName;
			this.SqlConfiguration.username = username;
			this.SqlConfiguration.password = password;
			this.SqlConfiguration.table = table;
			this.SqlConfiguration.queryWithStatus = status;
			this.Mode = ConnectionMode.SQLServer;
		}
		/// <summary>
		/// MySQL differs from the SQL Server overload only by having no serverName, which keeps the
		/// two signatures distinct: ten parameters against eleven.
		/// </summary>
		public Device(byte Address, string Name, IPAddress IPAddress, ushort PortNumber, int ConnectionTimeout, string database,string username, string password, string table, string status)
		{
			this.Name = Name;
			this.Address = Address;
			this.MySqlConfiguration = new MySqlConfig();
			this.MySqlConfiguration.IPAddress = IPAddress;
			this.MySqlConfiguration.PortNumber = PortNumber;
			this.MySqlConfiguration.ConnectionTimeout = ConnectionTimeout;
			this.MySqlConfiguration.database = database;
			this.MySqlConfiguration.username = username;
			this.MySqlConfiguration.password = password;
			this.MySqlConfiguration.table = table;
			this.MySqlConfiguration.queryWithStatus = status;
			this.Mode = ConnectionMode.MySQL;
		}
		/// <summary>
		/// Calculate mode keeps an address and a timeout but no port, since CalculateConfig has no
		/// port field.
		/// </summary>
		public Device(byte Address, string Name, IPAddress IPAddress,int timeout)
		{
			this.Name = Name;
			this.Address = Address;
            this.CalculateConfiguration = new CalculateConfig();
            this.CalculateConfiguration.IPAddress = IPAddress;
            this.CalculateConfiguration.ConnectionTimeout = timeout;
			this.Mode = ConnectionMode.Calculate;
		}
		 /// <summary>
		 /// Needed by XmlSerializer, which requires a parameterless constructor, and used by Clone.
		 /// It starts with an empty register list and bus address 2, and Mode keeps its default,
		 /// ModbusTCP, the first enum member.
		 /// </summary>
		 public Device()
		{
			this.RegistersList = new Registers();
			this.Address = 2;
		}

		/// <summary>
		/// Copies the scalar settings and gives the copy its own register list through
		/// Registers.Clone. The seven configuration objects are shared by reference, so editing a
		/// port or address on the copy also changes the source. RegistersList_Recevier, SerialPort
		/// and Status are not copied.
		/// </summary>
		public Device Clone()
		{
			Device _clonedDevice = new Device();
			_clonedDevice.Cloned = true;
			_clonedDevice.ZeroSpan = this.ZeroSpan;
			_clonedDevice.Address = this.Address;
			_clonedDevice.Alias = this.Alias;
			_clonedDevice.ModbusRtuConfiguration = this.ModbusRtuConfiguration;
			_clonedDevice.ModbusTcpConfiguration = this.ModbusTcpConfiguration;
			_clonedDevice.SqlConfiguration = this.SqlConfiguration;
			_clonedDevice.CalculateConfiguration = this.CalculateConfiguration;
			_clonedDevice.AsciiRTUConfiguration = this.AsciiRTUConfiguration;
			_clonedDevice.AsciiTCPConfiguration = this.AsciiTCPConfiguration;
			_clonedDevice.MySqlConfiguration = this.MySqlConfiguration;
			_clonedDevice.Mode = this.Mode;
			_clonedDevice.Name = this.Name;
			// Registers.Clone returns a list with no owner; the RegistersList setter and the next
			// line both attach it and its registers to the copy.
			_clonedDevice.RegistersList = this.RegistersList.Clone();
			_clonedDevice.RegistersList.OwnerDevice = _clonedDevice;
			return _clonedDevice;
		}

		/// <summary>
		/// Each mode's configuration is its own XML element; the constructors fill only the one
		/// matching Mode.
		/// </summary>
		[XmlElement("ModbusRTU")]
		public ModbusRtuConfig ModbusRtuConfiguration;
		[XmlElement("ModbusTCP")]
		public ModbusTcpConfig ModbusTcpConfiguration;
		[XmlElement("SQLServer")]
		public SqlConfig SqlConfiguration;
		[XmlElement("MySQL")]
		public MySqlConfig MySqlConfiguration;
        [XmlElement("Calculate")]
        public CalculateConfig CalculateConfiguration;
		[XmlElement("AsciiRTU")]
		public AsciiRTUConfig AsciiRTUConfiguration;
		[XmlElement("AsciiTCP")]
		public AsciiTcpConfig AsciiTCPConfiguration;
		 
		/// <summary>
		/// Serialized as a Registers element holding Register items. The setter dereferences the
		/// value to set its owner, so it expects a non-null list.
		/// </summary>
		[XmlArray("Registers"), XmlArrayItem("Register", typeof(Registers.Register))]
		public Registers RegistersList
		{
			get { return x_registerList; }
			set { x_registerList = value; x_registerList.OwnerDevice = this; }
		}

		public Registers RegistersList_Recevier
		{
			get { return x_registerList_Receiver; }
			set { x_registerList_Receiver = value; x_registerList_Receiver.OwnerDevice = this; }
		}
		[XmlElement("Name")]
		public string Name { get; set; }
		[XmlElement("ZeroSpan")]
		public bool ZeroSpan { get; set; }
		public string Alias { get; set; }
		public string SerialPort { get; set; }
		public byte Address { get; set; }
		
		/// <summary>
		/// Not serialized itself, because each configuration stores its own address. The getter
		/// returns the address text of the configuration chosen by Mode. It returns an empty string
		/// when that address is null or when the mode has no network address, which is the case for
		/// ModbusRTU and AsciiRTU.
		/// </summary>
		[XmlIgnore]
		public string IPAddress 
		{
			get
			{
				if (Mode == ConnectionMode.ModbusTCP)
					return ModbusTcpConfiguration.IPAddress == null ? "" : ModbusTcpConfiguration.IPAddress.ToString();
				else if (Mode == ConnectionMode.AsciiTCP)
					return AsciiTCPConfiguration.IPAddress == null ? "" : AsciiTCPConfiguration.IPAddress.ToString();
                else if (Mode == ConnectionMode.SQLServer)
					return SqlConfiguration.IPAddress == null ? "" : SqlConfiguration.IPAddress.ToString();
				else if (Mode == ConnectionMode.Calculate)
					return CalculateConfiguration.IPAddress == null ? "" : CalculateConfiguration.IPAddress.ToString();
                else if (Mode == ConnectionMode.MySQL)
					return MySqlConfiguration.IPAddress == null ? "" : MySqlConfiguration.IPAddress.ToString();
				else
					return "";
			}
			set
			{
				if (Mode == ConnectionMode.ModbusTCP)
				{
					try
					{
						ModbusTcpConfiguration.IPAddress = System.Net.IPAddress.Parse(value);
					}
					catch (Exception _e)
					{
						ModbusTcpConfiguration.IPAddress = System.Net.IPAddress.Parse("127.0.0.1");
						ErrorLogger.ErrorLogger.Write(_e.Message + "\n" + _e.StackTrace);
					}
					
				}
				else if (Mode == ConnectionMode.AsciiTCP)
				{
					try
					{
						AsciiTCPConfiguration.IPAddress = System.Net.IPAddress.Parse(value);
					}
					catch (Exception _e)
					{
						AsciiTCPConfiguration.IPAddress = System.Net.IPAddress.Parse("127.0.0.1");
						ErrorLogger.ErrorLogger.Write(_e.Message + "\n" + _e.StackTrace);
					}

				}
				else if (Mode == ConnectionMode.SQLServer)
				{
					try
					{
						SqlConfiguration.IPAddress = System.Net.IPAddress.Parse(value);
					}
					catch (Exception _e)
					{
						SqlConfiguration.IPAddress = System.Net.IPAddress.Parse("127.0.0.1");
						ErrorLogger.ErrorLogger.Write(_e.Message + "\n" + _e.StackTrace);
					}
					
				}
                else if (Mode == ConnectionMode.MySQL)
				{
					try
					{
						MySqlConfiguration.IPAddress = System.Net.IPAddress.Parse(value);
					}
					catch (Exception _e)
					{
						MySqlConfiguration.IPAddress = System.Net.IPAddress.Parse("127.0.0.1");
						ErrorLogger.ErrorLogger.Write(_e.Message + "\n" + _e.StackTrace);
					}
					
				}
                else if (Mode == ConnectionMode.Calculate)
				{
					try
					{
						CalculateConfiguration.IPAddress = System.Net.IPAddress.Parse(value);
					}
					catch (Exception _e)
					{
						CalculateConfiguration.IPAddress = System.Net.IPAddress.Parse("127.0.0.1");
						ErrorLogger.ErrorLogger.Write(_e.Message + "\n" + _e.StackTrace);
					}
					
				}
			}
		}
		public object Status { get; set; }
		[XmlElement("ModbusMode")]
		public ConnectionMode Mode { get; set; }

		/// <summary>
		/// List of registers that carries the owning device. Setting OwnerDevice updates every
		/// register already in the list; registers added afterwards keep whatever owner they had.
		/// </summary>
		[Serializable]
		public class Registers : List<Registers.Register>
		{
			private Device ownerDevice;
			public Device OwnerDevice
			{
				get { return ownerDevice; }
				set
				{
					ownerDevice = value;
					foreach (Register _r in this)
						_r.OwnerDevice = value;
				} 
			}

			/// <summary>
			/// Address cache, built on the first read of Addresses and reused afterwards. It
			/// reflects the list as it stood at that read and is not rebuilt when registers are
			/// added or removed.
			/// </summary>
			private ushort[] i_Addressed;
			public ushort[] Addresses
			{
				get 
				{
					if (i_Addressed == null)
					{
						// For registers at addresses 40, 41 and 100 the array becomes {40, 41,
						// 100}, in list order.
						i_Addressed = new ushort[this.Count];
						int x = 0;
						foreach (Register _register in this)
							i_Addressed[x++] = _register.Address;
						
					}

					return i_Addressed;
				}
			}
			public Registers() : base() { }
			public Registers(Register Register) : base() { Add(Register); }
			public Registers(List<Register> Registers) : base() { AddRange(Registers); }
			public Registers(Register[] Registers) : base() { AddRange(Registers); }

			/// <summary>
			/// Constructors that take an owner set it after adding, so the given registers are
			/// stamped with that device as well.
			/// </summary>
			public Registers(Device OwnerDevice) : base() { this.OwnerDevice = OwnerDevice; }
			public Registers(Register Register, Device OwnerDevice) : base() { Add(Register); this.OwnerDevice = OwnerDevice; }
			public Registers(List<Register> Registers, Device OwnerDevice) : base() { AddRange(Registers); this.OwnerDevice = OwnerDevice; }
			public Registers(Register[] Registers, Device OwnerDevice) : base() { AddRange(Registers); this.OwnerDevice = OwnerDevice; }

			/// <summary>
			/// Returns new Register copies in the same order with no owner set; Device.Clone
			/// attaches the owner.
			/// </summary>
			public Registers Clone()
			{
				Registers _clone = new Registers();
				foreach (Register _register in this)
				{
					_clone.Add(_register.Clone());
				}
				return _clone;
			}

			/// <summary>
			/// One value point of a device: its Type and Address, a data type, Gain and Offset,
			/// four limit values and the last value written.
			/// </summary>
			[Serializable]
			public class Register
			{
				[XmlElement("Name")]
				public string Name { get; set; }
				[XmlElement("Type")]
				public byte Type { get; set; }
				[XmlElement("Address")]
				public ushort Address { get; set; }
				[XmlElement("DataType")]
				public string DataType { get; set; }
				/// <summary>
				/// Maps the stored DataType text to a Type: only "short" gives short, and any other
				/// text, including null, gives ushort.
				/// </summary>
				[XmlIgnore]
				public Type dataType
				{
					get
					{
						switch (DataType)
						{
							case "short":
								return typeof(short);
							default:
								return typeof(ushort);
						}
					}
					set
					{
						// The signed short type is stored as "short", the name the getter and the
						// device files use; other types keep their full name.
						this.DataType = value == typeof(short) ? "short" : value.ToString();
					}
				}
				public float Gain { get; set; }
				public float Offset { get; set; }
				public bool Used { get; set; }
				public object Status { get; set; }
				public int StatusCmb { get; set; }
				public byte Size { get; set; }
				public ConnectionMode Mode { get; set; }

				/// <summary>
				/// Shared backing field for Value and PresentValue.
				/// </summary>
				private float value;

				/// <summary>
				/// Write-only. Each set stores the value and raises ValueChanged, even when the
				/// value is unchanged. The event args copy the register's Status and Mode but leave
				/// StatusCmb at 0.
				/// </summary>
				public float Value 
				{ 
					set
					{
						this.value = value; 
						OnValueChanged(new RegisterEventArgs(value) { Status = Status, Mode = Mode}); 
					}
				}
				/// <summary>
				/// Reads back the last value written through Value, without raising the event.
				/// </summary>
				public float PresentValue { get { return value; } }
				[XmlIgnore]
				public Device OwnerDevice { get; set; }
				/// <summary>
				/// Zero, Max, MinAlarm and MaxAlarm start at 0; only Zero and Max survive Clone.
				/// </summary>
				public float Zero { get; set; } = 0;
				public float Max { get; set; } = 0;
				public float MinAlarm { get; set; } = 0;
				public float MaxAlarm { get; set; } = 0;
				public event ValueChangedEventHandler ValueChanged;

				/// <summary>
				/// Invokes the subscribers synchronously on the thread that wrote Value; with no
				/// subscribers it does nothing.
				/// </summary>
				protected void OnValueChanged(RegisterEventArgs e)
				{
					if (ValueChanged != null)
						ValueChanged(this, e);
				}

				/// <summary>
				/// Detaches all ValueChanged subscribers; later writes to Value raise nothing until
				/// someone subscribes again.
				/// </summary>
				public void ResetEvent()
				{
					ValueChanged = null;
				}

				public delegate void ValueChangedEventHandler(object sender, RegisterEventArgs e);

				/// <summary>
				/// Event payload carrying the new value plus the register's Status and Mode at the
				/// moment of the write.
				/// </summary>
				public class RegisterEventArgs : EventArgs
				{
					public float Value { get; set; }
					public object Status { get; set; }
					public int StatusCmb { get; set; }
					public ConnectionMode Mode { get; set; }
					public RegisterEventArgs(float value) : base() { Value = value; }
				}

				/// <summary>
				/// Constructors without explicit gain and offset set Gain to 1 and Offset to 0; the
				/// forms that take Gain and Offset use the caller's values.
				/// </summary>
				public Register() : base() { Gain = 1; Offset = 0; }
				public Register(byte Type, ushort Address) : base() { this.Type = Type; this.Address = Address; Gain = 1; Offset = 0; }
				public Register(byte Type, ushort Address, string Name) : base() { this.Type = Type; this.Address = Address; this.Name = Name; Gain = 1; Offset = 0; }
				public Register(byte Type, ushort Address, string Name, float Gain, float Offset)
					: base() { this.Type = Type; this.Address = Address; this.Name = Name; this.Gain = Gain; this.Offset = Offset; }

				public Register(Device OwnerDevice) : base() { this.OwnerDevice = OwnerDevice; Gain = 1; Offset = 0; }
				public Register(byte Type, ushort Address, Device OwnerDevice) : base() { this.Type = Type; this.Address = Address; this.OwnerDevice = OwnerDevice; Gain = 1; Offset = 0; }
				public Register(byte Type, ushort Address, string Name, Device OwnerDevice) : base() { this.Type = Type; this.Address = Address; this.Name = Name; this.OwnerDevice = OwnerDevice; Gain = 1; Offset = 0; }
				public Register(byte Type, ushort Address, string Name, float Gain, float Offset, Device OwnerDevice)
					: base() { this.Type = Type; this.Address = Address; this.Name = Name; this.Gain = Gain; this.Offset = Offset; this.OwnerDevice = OwnerDevice; }

				/// <summary>
				/// Copies Name, Type, Address, Gain, Offset, Used, DataType, Zero and Max. A null
				/// DataType becomes "ushort", which dataType reads as ushort either way. MinAlarm,
				/// MaxAlarm, Size, Mode, Status, the present value, the owner and the ValueChanged
				/// subscribers are not carried over.
				/// </summary>
				public Register Clone()
				{
					Register _register = new Register();

					_register.Gain = this.Gain;
					_register.Address = this.Address;
					_register.Name = this.Name;
					_register.Offset = this.Offset;
					_register.Type = this.Type;
					_register.Used = this.Used;
					_register.DataType = this.DataType == null ? "ushort" : this.DataType;
					_register.Zero = this.Zero;
					_register.Max = this.Max;

					return _register;
				}
			}
		}

		/// <summary>
		/// Serial settings for Modbus RTU; PortName is a plain public field and so is serialized
		/// under its own name.
		/// </summary>
		[Serializable]
		public class ModbusRtuConfig
		{ 
			public string PortName;
			[XmlElement("Baudrate")]
			public int Baudrate { get; set; }
			[XmlElement("DataBits")]
			public byte DataBits { get; set; }
			[XmlElement("Parity")]
			   public Parity Parity { get; set; }
			[XmlElement("StopBits")]
			public StopBits StopBits { get; set; }

			public ModbusRtuConfig() : base() { }
		}

		/// <summary>
		/// Same serial settings as ModbusRtuConfig, kept as a separate type for the AsciiRTU
		/// element.
		/// </summary>
		[Serializable]
		public class AsciiRTUConfig
		{
			public string PortName;
			[XmlElement("Baudrate")]
			public int Baudrate { get; set; }
			[XmlElement("DataBits")]
			public byte DataBits { get; set; }
			[XmlElement("Parity")]
			public Parity Parity { get; set; }
			[XmlElement("StopBits")]
			public StopBits StopBits { get; set; }

			public AsciiRTUConfig() : base() { }
		}

		/// <summary>
		/// IPAddress is XmlIgnore'd and round-trips through the s_IPAddress string. A null address
		/// writes as an empty string, and an empty or null string reads back as null. Malformed
		/// text makes IPAddress.Parse throw while loading.
		/// </summary>
		[Serializable]
		public class AsciiTcpConfig
		{
			[XmlIgnore]
			public IPAddress IPAddress { get; set; }
			[XmlElement("IpAddress")]
			public string s_IPAddress
			{
				get { return this.IPAddress == null ? "" : this.IPAddress.ToString(); }
				set { this.IPAddress = string.IsNullOrEmpty(value) ? null : System.Net.IPAddress.Parse(value); }
			}
			[XmlElement("Port")]
			public ushort PortNumber { get; set; }
			[XmlElement("ConnectionTimeout")]
			public int ConnectionTimeout { get; set; }
			public AsciiTcpConfig() : base() { }
		}

		/// <summary>
		/// Same address handling as AsciiTcpConfig, for the ModbusTCP element.
		/// </summary>
		[Serializable]
		public class ModbusTcpConfig
		{
			[XmlIgnore]
			public IPAddress IPAddress { get; set; }
			[XmlElement("IpAddress")]
			public string s_IPAddress
			{
				get { return IPAddress == null ? "" : IPAddress.ToString(); }
				set { IPAddress = string.IsNullOrEmpty(value) ? null : System.Net.IPAddress.Parse(value); }
			}
			[XmlElement("Port")]
			public ushort PortNumber { get; set; }
			[XmlElement("ConnectionTimeout")]
			public int ConnectionTimeout { get; set; }
			public ModbusTcpConfig() : base() { }
		}

		/// <summary>
		/// Holds an address and a timeout only, with no port.
		/// </summary>
		[Serializable]
		public class CalculateConfig
		{
			[XmlIgnore]
			public IPAddress IPAddress { get; set; }
			[XmlElement("IpAddress")]
			public string s_IPAddress
			{
				get { return IPAddress == null ? "" : IPAddress.ToString(); }
				set { IPAddress = string.IsNullOrEmpty(value) ? null : System.Net.IPAddress.Parse(value); }
			}
			[XmlElement("ConnectionTimeout")]
			public int ConnectionTimeout { get; set; }
            public CalculateConfig() : base() { }
		}

		/// <summary>
		/// Network settings plus the database, server name, credentials, table and status query
		/// text, each stored as its own element.
		/// </summary>
		[Serializable]
		public class SqlConfig
		{
			[XmlIgnore]
			public IPAddress IPAddress { get; set; }
			[XmlElement("IpAddress")]
			public string s_IPAddress
			{
				get { return IPAddress == null ? "" : IPAddress.ToString(); }
				set { IPAddress = string.IsNullOrEmpty(value) ? null : System.Net.IPAddress.Parse(value); }
			}
			[XmlElement("Port")]
			public ushort PortNumber { get; set; }
			[XmlElement("ConnectionTimeout")]
			public int ConnectionTimeout { get; set; }
			[XmlElement("Database")]
			public string database { get; set; }
			[XmlElement("ServerName")]
			public string serverName { get; set; }
			[XmlElement("Username")]
			public string username { get; set; }
			[XmlElement("Password")]
			public string password { get; set; }
			[XmlElement("Table")]
			public string table { get; set; }
			[XmlElement("Status")]
			public string queryWithStatus { get; set; }

			public SqlConfig() : base() { }
		}

		/// <summary>
		/// Same as SqlConfig but without a server name.
		/// </summary>
		[Serializable]
		public class MySqlConfig
		{
			[XmlIgnore]
			public IPAddress IPAddress { get; set; }
			[XmlElement("IpAddress")]
			public string s_IPAddress
			{
				get { return IPAddress == null ? "" : IPAddress.ToString(); }
				set { IPAddress = string.IsNullOrEmpty(value) ? null : System.Net.IPAddress.Parse(value); }
			}
			[XmlElement("Port")]
			public ushort PortNumber { get; set; }
			[XmlElement("ConnectionTimeout")]
			public int ConnectionTimeout { get; set; }
			[XmlElement("Database")]
			public string database { get; set; }
			[XmlElement("Username")]
			public string username { get; set; }
			[XmlElement("Password")]
			public string password { get; set; }
			[XmlElement("Table")]
			public string table { get; set; }
			[XmlElement("Status")]
			public string queryWithStatus { get; set; }
			
			public MySqlConfig() : base() { }
		}
	}

	/// <summary>
	/// Adds nothing to Device.
	/// </summary>
	public class DeviceFromXML : Device
	{ }
}
