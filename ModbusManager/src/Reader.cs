/*
 * Polls one data source per instance and reports each reading through the ValueUpdated event; the
 * constructor overload picks ConnectionMode: Modbus TCP, Modbus RTU, ASCII requests over a serial
 * port (ASRTU) or over TCP (ASTCP), SQL Server, MySQL, or CAL, which reads nothing. Each mode has
 * its own timer handler that fetches values, fills a ValueUpdateArgs tagged with the mode and
 * target device and raises the event, logging and swallowing exceptions. TCP and RTU also run the
 * library's Run loop on Threader while Refresher calls Monitor every 3000 ms. SQL, MySQL and CAL
 * poll from construction, the other modes only after Start, and Stop branches on the same mode.
 */
using ReadModbusTCP;
using System.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Timers;
using ReadModbusSerial;
using System.IO.Ports;
using System.Net.Sockets;
using MySql.Data.MySqlClient;

namespace ModbusManager
{
    public class Reader
    {
        private ReadModbus_Master tcpReader;
        private ReadModbusSerial.ReadModbusSerial serialReader;
        private SQLManager sqlManager;
        private MySQLManager mySQLManager;
        private ASTCP aSTCP;
        private SerialPort serialPort;
        private TcpClient client;
        private NetworkStream stream;
        private List<String> lstResult;
        private List<String> lstResultMySQL;
        private List<String> lstResultASTCP;
        private List<String> res;
        /// <summary>
        /// Fixed by the constructor; Start and Stop choose their branch from it.
        /// </summary>
        private ModbusMode ConnectionMode;

        //SERIAL
        public class SerialDeviceInfo
        {
            //slave adderss
            private byte slaveAddress;
            //starting address of the requested holding registers in decimal
            public UInt16[] RegisterAddresses;
            //data types of the target registers
            public byte[] RegisterTypes;
            //assigned target device to this slave address
            public Object TargetDevice;
            public byte SlaveAddress
            {
                get
                {
                    return slaveAddress;
                }
                set
                {
                    // Clamps to 1..247, e.g. 0 becomes 1 and 250 becomes 247; the RTU and ASRTU
                    // constructors read this clamped value.
                    slaveAddress = (byte)Math.Min(247, Math.Max(1, (int)value));
                }
            }
            public Boolean modbus;
        }



        /// <summary>
        /// Subscribers run on the timer or serial thread that raised the event, and each handler
        /// builds the args only when at least one subscriber exists.
        /// </summary>
        public delegate void ValueUpdatedHandler(ValueUpdateArgs v);
        public event ValueUpdatedHandler ValueUpdated;

        /// <summary>
        /// Each mode fills only its own fields besides Mode and leaves the rest null or zero: TCP
        /// sets Results, IPAddress, DeviceAddress, Device, RegAdrs and DeviceError; RTU sets
        /// ResultSerial, SerialPort, Devices and PortError; SQL, MySQL, ASTCP and ASRTU set their
        /// result list and Device; CAL sets only Device.
        /// </summary>
        public class ValueUpdateArgs : EventArgs
        {
            public ReadModbusTCP.Results[] Results;
            public ReadModbusSerial.Result[] ResultSerial;
            public List<String> ResultSQL;
            public List<String> ResultMySQL;
            public List<String> ResultAsRTU;
            public List<String> ResultAsTCP;
            public ModbusMode Mode;


            //will be used for tcp mode
            public byte DeviceAddress;
            //will be used for tcp mode
            public String IPAddress;
            //will be used for RTU mode
            public String SerialPort;
            //will be used for SQL mode, and if the target device is one device
            public Object Device;

            //will be used for RTU mode
            public Object[] Devices;
            //will be used for TCP mode
            public ReadModbus_Master.ERROR_MESSAGE DeviceError;
            //will be used for RTU mode
            public ReadModbusSerial.ReadModbusSerial.ErrorMessage PortError;
            public ushort[] RegAdrs;

        }

        /// <summary>
        /// Targets of the RTU constructor in DeviceDatas order, sent whole as Devices in every RTU
        /// update.
        /// </summary>
        private Object[] deviceTargets; 
        private String SerialPortname;

        /// <summary>
        /// Poll timer of TCP and RTU; the other modes use PollTimer.
        /// </summary>
        public System.Timers.Timer Refresher;
        public System.Timers.Timer PollTimer;
        /// <summary>
        /// Runs Starter for TCP and RTU; a Thread can be started only once.
        /// </summary>
        public System.Threading.Thread Threader;
        public Object TargetDevice;

        /// <summary>
        /// IP, port, slave address as passed, register addresses and, for the second TCP overload,
        /// the target device; the TCP handler reads indexes 0, 2 and 3.
        /// </summary>
        private Object[] tcpParam;

        private SerialDeviceInfo[] deviceDatas;
        /// <summary>
        /// The SerialData[] that Start hands to Starter for RTU.
        /// </summary>
        private object srlParam;

        //as485
        private Queue<char> recievedData = new Queue<char>();
        /// <summary>
        /// Device count and index of the device whose reply processData expects next; every ASRTU
        /// tick resets both.
        /// </summary>
        private int lengthDevice = 0;
        private int countAS = 0;
        /// <summary>
        /// Error flag per device slot for ASRTU, one for each device.
        /// </summary>
        private bool[] bError = new bool[11];

        /// <summary>
        /// Creates no timer or reader, so an instance built this way has nothing to poll.
        /// </summary>
        public Reader()
        {
        }

        /// <summary>
        /// Polls every 3000 ms from construction, before Start is called; status is true only for
        /// the exact, case-sensitive string "True".
        /// </summary>
        public Reader(String serverName, String username, String password, String table, String database, ushort[] regAdrs, byte[] dataTypes, Object targetDevice, String status)
        {

            ConnectionMode = ModbusMode.SQL;
            sqlManager = new SQLManager(serverName, username, password, table, database, regAdrs, status.Equals("True"));
            PollTimer = new System.Timers.Timer();
            PollTimer.Interval = 3000;
            PollTimer.Elapsed += PollTimer_ElapsedSQL;
            PollTimer.Start();
            TargetDevice = targetDevice;

        }

        /// <summary>
        /// MySQL counterpart of the SQL overload, told apart by its extra IP and port strings; it
        /// also polls from construction.
        /// </summary>
        public Reader(String IP, String port, String username, String password, String table, String database, ushort[] regAdrs, byte[] dataTypes, Object targetDevice, String status)
        {

            ConnectionMode = ModbusMode.MySQL;
            mySQLManager = new MySQLManager(IP, port, username, password, table, database, regAdrs, status.Equals("True"));
            PollTimer = new System.Timers.Timer();
            PollTimer.Interval = 3000;
            PollTimer.Elapsed += PollTimer_ElapsedMySQL;
            PollTimer.Start();
            TargetDevice = targetDevice;

        }

        /// <summary>
        /// Reads nothing: its timer raises a CAL event for targetDevice every 3000 ms from
        /// construction.
        /// </summary>
        public Reader(Object targetDevice)
        {

            ConnectionMode = ModbusMode.CAL;
            PollTimer = new System.Timers.Timer();
            PollTimer.Interval = 3000;
            PollTimer.Elapsed += PollTimer_ElapsedCAL;
            PollTimer.Start();
            TargetDevice = targetDevice;

        }


        public Reader(String IPstring, Int32 Port, byte SlaveAdr, ushort[] regAdrs, byte[] dataTypes)
        {

            ConnectionMode = ModbusMode.TCP;
            // tcpParam takes SlaveAdr before the clamp below, so events report the address as
            // passed; e.g. 0 is reported as 0 while the reader is built with 1.
            tcpParam = new Object[] { IPstring, Port, SlaveAdr, regAdrs };
            // slave addr: {1,2,...,246,247}
            SlaveAdr = (byte)Math.Min(247, Math.Max(1, (int)SlaveAdr));
            // types of the target registers:
            ReadModbusTCP.DataType[] DataTypes = Array.ConvertAll(dataTypes, val => (ReadModbusTCP.DataType)val);
            tcpReader = new ReadModbus_Master(IPstring, Port, SlaveAdr, regAdrs, DataTypes);
            tcpReader.Close_Debug();
            // set time to wait from disconnection :
            tcpReader.TimewaitToRetry = 5000;
            // Refresher stays disabled and Threader unstarted until Start.
            Refresher = new System.Timers.Timer();
            Refresher.Interval = 3000;
            Refresher.Elapsed += Refresher_ElapsedTCP;
            Threader = new System.Threading.Thread(Starter);

        }

        /// <summary>
        /// Like the overload above, but keeps targetDevice for events, sets Poll_Time to 3000 and
        /// Retry to 1, and does not call Close_Debug.
        /// </summary>
        public Reader(String IPstring, Int32 Port, byte SlaveAdr, ushort[] regAdrs, byte[] dataTypes, Object targetDevice)
        {

            ConnectionMode = ModbusMode.TCP;
            tcpParam = new Object[] { IPstring, Port, SlaveAdr, regAdrs, targetDevice };
            // slave addr: {1,2,...,246,247}
            SlaveAdr = (byte)Math.Min(247, Math.Max(1, (int)SlaveAdr));
            // types of the target registers:
            ReadModbusTCP.DataType[] DataTypes = Array.ConvertAll(dataTypes, val => (ReadModbusTCP.DataType)val);
            tcpReader = new ReadModbus_Master(IPstring, Port, SlaveAdr, regAdrs, DataTypes);
            // set time to wait from disconnection :
            tcpReader.TimewaitToRetry = 5000;
            tcpReader.Poll_Time = 3000;
            tcpReader.Retry = 1;
            Refresher = new System.Timers.Timer();
            Refresher.Interval = 3000;
            Refresher.Elapsed += Refresher_ElapsedTCP;
            Threader = new System.Threading.Thread(Starter);
            TargetDevice = targetDevice;

        }

        //AS-TCP
        public Reader(String IPstring, Int32 Port, byte SlaveAdr, ushort[] regAdrs, byte[] dataTypes, Object targetDevice, bool asc)
        {

            // Only the extra bool selects this overload; ASTCP receives just IPstring, Port and
            // SlaveAdr, and PollTimer waits for Start to enable it.
            ConnectionMode = ModbusMode.ASTCP;
            aSTCP = new ASTCP(IPstring, Port, SlaveAdr);
            TargetDevice = targetDevice;
            PollTimer = new System.Timers.Timer();
            PollTimer.Interval = 3000;
            PollTimer.Elapsed += PollTimer_ElapsedASTCP;
        }

        public Reader(SerialPort Port, SerialDeviceInfo[] DeviceDatas)
        {
            ConnectionMode = ModbusMode.RTU;
            // The assignment inside the call also stores the port name that RTU events report.
            serialReader = new ReadModbusSerial.ReadModbusSerial(this.SerialPortname = Port.PortName, Port.BaudRate, Port.DataBits, Port.Parity, Port.StopBits);
            serialReader.Poll_Time = 3000;
            // The port is opened here in the constructor, and the NModbus RTU master is built on
            // the open port.
            serialReader.serialPort.Open();
            serialReader.Master = Modbus.Device.ModbusSerialMaster.CreateRtu(new Modbus.Serial.SerialPortAdapter(serialReader.serialPort));
            serialReader.Connect_device = true;
            Refresher = new System.Timers.Timer();
            Refresher.Interval = serialReader.Poll_Time;
            Refresher.Elapsed += Refresher_ElapsedRTU;
            // deviceTargets and settings are both built from DeviceDatas in the same order, so
            // index i of each refers to the same device.
            this.deviceTargets = DeviceDatas.Select(dev => dev.TargetDevice).ToArray();
            var settings =
                (from d in DeviceDatas
                 select new ReadModbusSerial.SerialData()
                 {
                     SlaveID = d.SlaveAddress,
                     RegisAddress = d.RegisterAddresses,
                     DataTypes = Array.ConvertAll(d.RegisterTypes, val => (ReadModbusSerial.DataType)val)
                 }).ToArray();
            this.srlParam = settings;
            Threader = new System.Threading.Thread(Starter);
        }

        /// <summary>
        /// ASCII over serial: the port is opened on each timer tick and closed once the last
        /// device's reply has been parsed.
        /// </summary>
        public Reader(SerialPort Port, SerialDeviceInfo[] DeviceDatas, bool modbus)
        {
            try
            {
                ConnectionMode = ModbusMode.ASRTU;
                this.deviceDatas = DeviceDatas;
                // Replaces the 11-slot default so every device index has its own flag.
                this.bError = new bool[DeviceDatas.Length];

                serialPort = Port;
                // Every chunk that arrives on the port goes through sp_DataReceived into
                // processData; nothing is sent here, and PollTimer is created by Start.
                serialPort.DataReceived += new SerialDataReceivedEventHandler(sp_DataReceived);
                serialPort.WriteTimeout = 1000;
                serialPort.ReadTimeout = 3000;
            }
            catch (Exception e) { serialPort.Close(); }
        }

        /// <summary>
        /// Thread body for TCP and RTU: TCP ignores obj, RTU casts it to the SerialData[] that
        /// Start passes. An exception is only written to the console and ends the thread, while
        /// Refresher keeps ticking.
        /// </summary>
        private void Starter(object obj)
        {
            if (tcpReader != null)
            {
                try
                {
                    tcpReader.Run();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Exception: {0}", ex.Source);
                }
            }
            else if (serialReader != null)
            {
                try
                {
                    Console.WriteLine(">> RUN\r\n");
                    serialReader.Run((ReadModbusSerial.SerialData[])obj);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Exception: {0}", ex.Message);
                }
            }
        }

        /// <summary>
        /// Last values from the TCP or RTU Monitor call, written on timer threads.
        /// </summary>
        public ReadModbusTCP.Results[] Results { get; set; }
        public ReadModbusSerial.Result[] ResultSerials { get; set; }




        /// <summary>
        /// Every 3000 ms reads the latest values with Monitor and raises ValueUpdated with the
        /// connection details and the reader's error state; an exception is logged and the next
        /// tick tries again.
        /// </summary>
        private void Refresher_ElapsedTCP(Object sender, ElapsedEventArgs e)
        {
            try
            {
                Results = tcpReader.Monitor();

                if (ValueUpdated != null)
                {

                    ValueUpdateArgs v = new ValueUpdateArgs();
                    v.Mode = ModbusMode.TCP;
                    v.Results = Results;
                    v.IPAddress = tcpParam[0].ToString();
                    // tcpParam[2] holds a boxed byte, so this unboxing cast matches.
                    v.DeviceAddress = (byte)tcpParam[2];
                    v.Device = TargetDevice;
                    v.RegAdrs = (ushort[])tcpParam[3];

                    v.DeviceError = tcpReader.Error_Message;
                    ValueUpdated(v);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                ErrorLogger.ErrorLogger.Write(ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// One event per tick carries the results of the whole port, with Devices holding every
        /// target in DeviceDatas order.
        /// </summary>
        private void Refresher_ElapsedRTU(Object sender, ElapsedEventArgs e)
        {
            try
            {
                ResultSerials = serialReader.Monitor();
                if (ValueUpdated != null)
                {

                    ValueUpdateArgs v = new ValueUpdateArgs();
                    v.Mode = ModbusMode.RTU;
                    v.ResultSerial = ResultSerials;
                    v.SerialPort = this.SerialPortname;
                    v.Devices = deviceTargets;
                    v.PortError = serialReader.Error_Message;

                    ValueUpdated(v);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                ErrorLogger.ErrorLogger.Write(ex.Message + "\n" + ex.StackTrace);
            }
        }

        //START SQL TIMER
        private void PollTimer_ElapsedSQL(Object sender, ElapsedEventArgs e)
        {
            try
            {
                // getData returns 30 "0" strings when the read fails, so an event still fires with
                // that list.
                lstResult = sqlManager.getData();
                if (ValueUpdated != null)
                {
                    ValueUpdateArgs v = new ValueUpdateArgs();
                    v.Mode = ModbusMode.SQL;
                    v.ResultSQL = lstResult;
                    v.Device = TargetDevice;
                    ValueUpdated(v);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                ErrorLogger.ErrorLogger.Write(ex.Message + "\n" + ex.StackTrace);
            }
        }
        //END SQL TIMER

        //START MODEL TIMER
        private void PollTimer_ElapsedCAL(Object sender, ElapsedEventArgs e)
        {
            try
            {
                if (ValueUpdated != null)
                {

                    ValueUpdateArgs v = new ValueUpdateArgs();
                    v.Mode = ModbusMode.CAL;
                    v.Device = TargetDevice;
                    ValueUpdated(v);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                ErrorLogger.ErrorLogger.Write(ex.Message + "\n" + ex.StackTrace);
            }
        }
        //END MODEL TIMER

        private void PollTimer_ElapsedASRTU(object sender, ElapsedEventArgs e)
        {
            // The port stays open when a reply was lost, so it is opened only when closed; the
            // replies of this tick are counted from the first device again.
            if (!serialPort.IsOpen) serialPort.Open();
            lengthDevice = deviceDatas.Length;
            countAS = 0;

            // Writes every request back to back without waiting for replies; processData pairs
            // replies with devices only by arrival order. E.g. slave 10 is sent as "#0A\r".
            for (int count = 0; count < deviceDatas.Length; count++)
            {
                int iAddress = deviceDatas[count].SlaveAddress;

                string deviceAddress = String.Format("{0:X2}", iAddress);
                string mess = "#" + deviceAddress + "\r";

                serialPort.Write(mess);
            }
        }
        /// <summary>
        /// A network failure or a bad reply is logged like the other handlers' errors.
        /// </summary>
        private void PollTimer_ElapsedASTCP(Object sender, ElapsedEventArgs e)
        {
            try
            {
                // getData opens and closes its own connection, so no connection is kept between
                // ticks.
                lstResultASTCP = aSTCP.getData();
                if (ValueUpdated != null)
                {

                    ValueUpdateArgs v = new ValueUpdateArgs();
                    v.Mode = ModbusMode.ASTCP;
                    v.ResultAsTCP = lstResultASTCP;
                    v.Device = TargetDevice;
                    ValueUpdated(v);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                ErrorLogger.ErrorLogger.Write(ex.Message + "\n" + ex.StackTrace);
            }
        }

        //START MYSQL TIMER
        private void PollTimer_ElapsedMySQL(Object sender, ElapsedEventArgs e)
        {
            try
            {
                // Same shape as the SQL handler, reading through MySQLManager.
                lstResultMySQL = mySQLManager.getData();
                if (ValueUpdated != null)
                {
                    ValueUpdateArgs v = new ValueUpdateArgs();
                    v.Mode = ModbusMode.MySQL;
                    v.ResultMySQL = lstResultMySQL;
                    v.Device = TargetDevice;
                    ValueUpdated(v);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                ErrorLogger.ErrorLogger.Write(ex.Message + "\n" + ex.StackTrace);
            }
        }
        //END MYSQL TIMER


        //AS485
        private void sp_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // DataReceived is raised on a secondary thread; a reply may arrive split over several
            // calls, so chunks are queued until processData finds a whole one.
            char[] recieved = new char[serialPort.BytesToRead];
            serialPort.Read(recieved, 0, recieved.Length);
            recieved.ToList().ForEach(b => recievedData.Enqueue(b));
            processData();
        }

        /// <summary>
        /// Treats the replies as one per device in send order, so a lost reply shifts the values
        /// after it onto the next device until the next tick.
        /// </summary>
        private void processData()
        {
            // Wraps the slot index once every device has answered, e.g. with 3 devices a fourth
            // reply before the next tick counts as device 0 again.
            if (countAS == lengthDevice)
            {
                countAS = 0;
            }

            var targets =
                (from d in deviceDatas
                 select d.TargetDevice
                ).ToArray();

            List<string> res = new List<string>();
            // The code expects fixed 58-character replies with the CR at index 57; Count > 57
            // means at least that many characters are queued.
            bool replied = recievedData.Count > 57;

            if (replied)
            {

                String rec = new string(recievedData.Take(58).ToArray());

                // Rejected when any '?' appears in the 58 characters or the first CR is not at
                // index 57, e.g. a shorter reply followed by the next one puts the CR earlier.
                if (!rec.Contains("?") && rec.IndexOf("\r") == 57)
                {
                    String[] arrOperater = getOperater(rec);

                    // Drops the 2-char prefix, which holds the first sign, and the CR, so the split
                    // gives one number for each sign.
                    rec = rec.Substring(2, 55);
                    string[] rep = rec.Split('+', '-');

                    for (int i = 0; i < rep.Length; i++)
                    {
                        float rep_val = float.Parse(rep[i]);
                        if (arrOperater[i].Equals("-"))
                            rep_val *= -1;
                        res.Add(rep_val.ToString());
                    }
                    bError[countAS] = false;
                    // Only this reply is taken; the next devices' replies stay queued.
                    for (int i = 0; i < 58; i++) recievedData.Dequeue();
                }
                else
                {
                    // Clearing also drops later replies already queued; replies still to come are
                    // counted from the next slot.
                    bError[countAS] = true;
                    recievedData.Clear();
                }
                // After the last slot's reply, good or bad, the port closes; the next tick reopens
                // it.
                if (countAS == lengthDevice - 1) serialPort.Close();
            }

            // While the current slot is flagged, whatever is left in the queue is discarded,
            // including a partial chunk that came with no whole reply; the flag clears only when
            // that leftover ends in a CR.
            if (bError[countAS] == true)
            {
                String rec = new string(recievedData.ToList().ToArray());

                if (rec.EndsWith("\r"))
                {
                    bError[countAS] = false;
                }
                recievedData.Clear();
            }
            try
            {
                // No event for a chunk shorter than a reply, so countAS moves only when a whole
                // reply was taken.
                if (ValueUpdated != null && replied)
                {
                    ValueUpdateArgs v = new ValueUpdateArgs();
                    v.Mode = ModbusMode.ASRTU;
                    v.ResultAsRTU = res;
                    // The event fires once for each reply, with an empty res for a bad one, and
                    // advances countAS.
                    v.Device = targets[countAS++];
                    ValueUpdated(v);
                }
            }
            catch (Exception se)
            {
                Console.WriteLine(se.Message);
                ErrorLogger.ErrorLogger.Write(se.Message + "\n" + se.StackTrace);
            }
            // Replies that arrived in the same chunk are taken at once.
            if (recievedData.Count > 57) processData();
        }

        /// <summary>
        /// Same sign scan as ASTCP.getOperater: one entry per '+' or '-' in order, used as the sign
        /// of split piece i.
        /// </summary>
        private String[] getOperater(String str)
        {
            char[] charArr = str.ToArray();
            List<String> arrStr = new List<String>();

            for (int i = 0; i < charArr.Length; i++)
            {
                if (charArr[i] == '+' || charArr[i] == '-')
                {
                    arrStr.Add(charArr[i] + "");
                }
            }
            return arrStr.ToArray();
        }

        /// <summary>
        /// Thread and timer for TCP and RTU; SQL, MySQL and CAL, started in their constructors, run
        /// on PollTimer, which this enables again after Stop.
        /// </summary>
        public void Start()
        {
            //THREAD START
            try
            {
                // A second Start in TCP or RTU makes Thread.Start throw; the catch logs it and the
                // timer line below still runs.
                if (ConnectionMode == ModbusMode.TCP)
                {
                    Threader.Start(tcpParam);
                }
                else if (ConnectionMode == ModbusMode.RTU)
                {
                    Threader.Start(srlParam);
                }
                else if (ConnectionMode == ModbusMode.ASRTU)
                {
                    // A new PollTimer on each call; Stop disables only the one held at that time.
                    PollTimer = new System.Timers.Timer();
                    PollTimer.Interval = 3000;
                    PollTimer.Elapsed += PollTimer_ElapsedASRTU;
                    PollTimer.Enabled = true;
                }
                else if (ConnectionMode == ModbusMode.ASTCP)
                {
                    PollTimer.Enabled = true;
                }

            }
            catch (Exception ex)
            {
                ErrorLogger.ErrorLogger.Write(ex.Message + "\n" + ex.StackTrace);
            }
            //THREAD FINISH
            if (ConnectionMode != ModbusMode.ASRTU && ConnectionMode != ModbusMode.ASTCP) (Refresher ?? PollTimer).Enabled = true;
        }

        /// <summary>
        /// ASTCP, SQL, MySQL and CAL stop PollTimer; the last branch is RTU.
        /// </summary>
        public void Stop()
        {
            if (ConnectionMode == ModbusMode.TCP)
            {
                tcpReader.Disconnect();
                Refresher.Enabled = false;
            }
            else if (ConnectionMode == ModbusMode.ASRTU)
            {
                // The timer stays enabled during this one-second sleep, so a tick can still fire
                // before the port is closed.
                System.Threading.Thread.Sleep(1000);
                PollTimer.Enabled = false;
                serialPort.Close();
            }
            else if (ConnectionMode != ModbusMode.RTU)
            {
                PollTimer.Enabled = false;
            }
            else
            {
                Refresher.Enabled = false;
                // The port opened in the constructor is closed here and Start does not reopen it.
                serialReader.Stop();
                serialReader.serialPort.Close();
            }
        }
    }
}
