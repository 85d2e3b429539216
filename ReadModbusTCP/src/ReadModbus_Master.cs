/*
 * Keeps a TCP connection to one Modbus slave and reads one point from each configured address,
 * over and over, keeping the latest value and status for each address in a Results array. The
 * constructor or Set fixes the target, the addresses and their read types. Run then loops:
 * Connected_server opens a fresh ModbusIpMaster, and Read_modbus_tcp polls every Poll_Time
 * milliseconds until a connection-level error sends control back to Run to reconnect. Disconnect
 * clears a flag that both loops check. Failed reads leave 32767 with an error status, set through
 * clear_value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Modbus;
using Modbus.IO;
using Modbus.Data;
using Modbus.Device;
using Modbus.Message;
using Modbus.Utility;

using System.Net.Sockets;


using System.Threading;

namespace ReadModbusTCP
{
    /// <summary>
    /// Each value equals the Modbus function code for that read: 1 coils, 2 discrete inputs, 3
    /// holding registers, 4 input registers.
    /// </summary>
    public enum DataType
    {
        READ_COILS = 1,
        READ_DISCRETE_INPUTS = 2,
        READ_HOLDING_REGISTERS = 3,
        READ_INPUT_REGISTERS = 4
    }
    /// <summary>
    /// Per-register status kept in Results.reg_stat: NORMAL after a good read, ILLEGAL_ADDRESS when
    /// the slave rejects that one read, ERROR when clear_value invalidates all values.
    /// </summary>
    public enum REG_ERROR
    {
        NORMAL=1,
        ILLEGAL_ADDRESS = 2,
        FAILED_TO_CONNECT_SERVER=3,
        ERROR=4
    }
    public class ReadModbus_Master
    {
        
        private TcpClient masterTcpClient;
        private ModbusIpMaster master;
        /// <summary>
        /// Last connection or read outcome; each good read sets it to NORMAL, and a slave rejection
        /// of a single register leaves it unchanged.
        /// </summary>
        public  ERROR_MESSAGE Error_Message;
        public string IP;
        /// <summary>
        /// One entry per configured address, in the same order as registers_adr and DataTypes;
        /// Read_modbus_tcp overwrites the entries in place.
        /// </summary>
        private Results[] Result;
        private DataType[] DataTypes;
        private ushort[] registers_adr;
        public bool DebugEnabled { get; set; } = true;
        public enum ERROR_MESSAGE
        {
            NORMAL =0,
            NO_CONNECTION,
            OPERATION_IS_TIMEOUT,
            UNABLE_TO_READ_DATA_FROM_TRANSTPORT_CONNECTION,
            THE_OPERATION_IS_NOT_ALLOWED_ON_NON_CONNECTED_SOCKETS,
            FAILED_TO_CONNECT_SERVER,


        }
        public bool IpConnected = false;
        public bool DeviceConnected = false;

        /// <summary>
        /// Checked at the top of Run's loop and at the start of every poll pass; Run sets it back
        /// to true once it has stopped, so a later Run can start again.
        /// </summary>
        private bool _connectLoop = true;
        /// <summary>
        /// Ends polling on the current connection; Run sets it before each Read_modbus_tcp call,
        /// and connection-level read errors clear it.
        /// </summary>
        private bool _pollLoop = true;

        private byte slave = 0;
        private int Port = 0;
        public List<string> ls = new List<string>();
        /// <summary>
        /// initial constructor
        /// </summary>
        public ReadModbus_Master() {  }

        /// <summary>
        /// A null DataTypes, or one whose length differs from Registers_Adr, is replaced by a
        /// zero-filled array; 0 matches no DataType member, so every address then falls to the
        /// switch's default and is read as a holding register. Registers_Adr must not be null.
        /// </summary>
        public ReadModbus_Master(string IP, int Port, byte Slave, ushort[] Registers_Adr, DataType[] DataTypes)
        {
            if (DataTypes == null || DataTypes.Length!=Registers_Adr.Length)
            {
                DataTypes = new DataType[Registers_Adr.Length];
            }
            this.DataTypes = DataTypes;
            this.IP = IP;
            this.Port = Port;
            this.slave = Slave;
            this.registers_adr = Registers_Adr;
            Result = new Results[Registers_Adr.Length];
            for(int i = 0; i < Result.Length; i++)
            {
                Result[i] = new Results();
                Result[i].reg_adr = Registers_Adr[i];
            }
            DebugEnabled = false;
        }

        /// <summary>
        /// Unlike the constructor, this throws on a DataTypes array of the wrong length, while a
        /// null one still becomes zero-filled. Result is replaced, so an array fetched earlier from
        /// Monitor no longer updates.
        /// </summary>
        public void Set(string IP, int Port, byte Slave, ushort[] Registers_Adr, DataType[] DataTypes)
        {
            if (DataTypes == null)
            {
                DataTypes = new DataType[Registers_Adr.Length];
                this.DataTypes = DataTypes;
            }
            if (DataTypes.Length != Registers_Adr.Length)
            {
                throw new Exception("Range Of Register Address not Equal Range Of DataType");
            }
            this.DataTypes = DataTypes;
            this.IP = IP;
            this.Port = Port;
            this.slave = Slave;
            registers_adr = Registers_Adr;
            Result = new Results[Registers_Adr.Length];
            for (int i = 0; i < Result.Length; i++)
            {
                Result[i] = new Results();
                Result[i].reg_adr = Registers_Adr[i];
            }
            DebugEnabled = false;
        }

        /// <summary>
        /// loop
        /// </summary>
        public void Run()
        {
            
            // Each pass opens a fresh connection and then polls until a fatal read error ends the
            // inner loop; only Disconnect clears _connectLoop.
            while (_connectLoop)
            {
                // Throws when the IP, port or slave id is unset, and the exception leaves Run.
                Check_null();
                IpConnected = Connected_server();
                if (IpConnected)
                {
                    _pollLoop = true;
                    Read_modbus_tcp();
                }
                else
                {
                    // A failed connect invalidates every value, and the loop tries again at once
                    // with no pause.
                    clear_value();
                    Error_Message = ERROR_MESSAGE.FAILED_TO_CONNECT_SERVER;
                }
            }
            // Reached once Disconnect has taken effect.
            if (masterTcpClient != null) masterTcpClient.Close();
            _connectLoop = true;
        }
        /// <summary>
        /// Always builds a new TcpClient, closing any existing one first, and then wraps it in a
        /// ModbusIpMaster. Timeout, Retry and TimewaitToRetry are read here, so changes to them
        /// apply from the next connection. A failed connect returns false instead of throwing.
        /// </summary>
        private bool Connected_server()
        {
            
            try
            {
                if (masterTcpClient == null)
                {
                    masterTcpClient = new TcpClient(IP, Port);

                }
                else
                {
                    if (masterTcpClient.Client != null || masterTcpClient != null)
                    {
                        masterTcpClient.Close();
                    }
                    masterTcpClient = null;
                    masterTcpClient = new TcpClient(IP, Port);
                }

                master = ModbusIpMaster.CreateIp(masterTcpClient);
                master.Transport.ReadTimeout = master.Transport.WriteTimeout = Timeout;
                master.Transport.RetryOnOldResponseThreshold = 10;
                master.Transport.Retries = Retry;
                master.Transport.WaitToRetryMilliseconds = TimewaitToRetry;
                return true;
            }
            catch (Exception exc)
            {
                // Errors are recognised by their message text, so the match depends on the exact
                // wording of the exception; any other failure returns false and leaves
                // Error_Message unchanged.
                if (exc.Message.Contains("No connection could be made because the target machine actively refused it"))
                {
                    Error_Message = ERROR_MESSAGE.NO_CONNECTION;
                    return false;
                }
                else if (exc.Message.Contains("The operation is not allowed on non-connected sockets."))
                {
                    Error_Message = ERROR_MESSAGE.UNABLE_TO_READ_DATA_FROM_TRANSTPORT_CONNECTION;
                    masterTcpClient.Close();
                    masterTcpClient = null;
                    return false;
                }
                return false;
            }
        }
       
        /// <summary>
        /// Each pass reads every configured address in order and then sleeps for Poll_Time. index
        /// pairs each address with its DataTypes and Result entries, and it only advances after a
        /// good read or a slave rejection.
        /// </summary>
        private void Read_modbus_tcp()
        {
            ushort number_of_points_to_read = 1;
            while (_pollLoop) 
            {
                // A Disconnect call is noticed here, at the start of a pass: the client is closed
                // and control returns to Run, which then leaves its own loop.
                if (!_connectLoop)
                {
                    IpConnected = false;
                    try
                    {
                        masterTcpClient.Close();
                    }
                    catch
                    {
                        return;
                    }
                        return;
                }
                int index = 0;
                foreach (ushort reg in registers_adr)
                {
                    try
                    {
                        ushort[] holding_register;
                        switch (DataTypes[index])
                        {
                            case DataType.READ_COILS:
                                // Coil and discrete-input bits are stored as 1 for on and 0 for
                                // off, so they fit the ushort reg_val.
                                bool[] value_coils = master.ReadCoils(slave, reg, number_of_points_to_read);
                                if (value_coils[0])
                                {
                                    holding_register = new ushort[] { 1 };
                                }
                                else
                                {
                                    holding_register = new ushort[] { 0 };
                                }
                                break;
                            case DataType.READ_DISCRETE_INPUTS:
                                bool[] value_discrete = master.ReadInputs(slave, reg, number_of_points_to_read);
                                if (value_discrete[0])
                                {
                                    holding_register = new ushort[] { 1 };
                                }
                                else
                                {
                                    holding_register = new ushort[] { 0 };
                                }
                                break;
                            case DataType.READ_HOLDING_REGISTERS:
                                holding_register = master.ReadHoldingRegisters(slave, reg, number_of_points_to_read);
                                break;
                            case DataType.READ_INPUT_REGISTERS:
                                holding_register = master.ReadInputRegisters(slave, reg, number_of_points_to_read);
                                break;
                            default:
                                holding_register = master.ReadHoldingRegisters(slave, reg, number_of_points_to_read);
                                break;
                        }
                        if(DebugEnabled)Console.WriteLine("Register {0}={1}", reg, holding_register[0]);
                        lock ("thislock")
                        {
                            DeviceConnected = true;
                            Result[index].reg_adr = reg;
                            Result[index].reg_val = holding_register[0];
                            Result[index].reg_stat = REG_ERROR.NORMAL;
                            Error_Message = ERROR_MESSAGE.NORMAL;
                        }
                        index++;
                    }
                    catch (Exception ex)
                    {
                        // A lost socket invalidates all values and clears _pollLoop, so after this
                        // pass's sleep Run reconnects; Error_Message is left as it was.
                        if (ex.Message.Contains("The operation is not allowed on non-connected sockets."))
                        {
                            _pollLoop = false;
                            clear_value();
                            break;
                        }
                        else if (ex is SlaveException)
                        {
                            lock ("thislock")
                            {
                                
                                Result[index].reg_adr = reg;
                                Result[index].reg_val = 32767;

                                Result[index].reg_stat = REG_ERROR.ILLEGAL_ADDRESS;
                            }
                            index++;
                            continue;
                        }
                        else if (ex is System.IO.IOException)
                        {
                            
                            Error_Message = ERROR_MESSAGE.UNABLE_TO_READ_DATA_FROM_TRANSTPORT_CONNECTION;
                            DeviceConnected = false;
                            // Clearing _pollLoop drops back to Run, which reconnects.
                            _pollLoop = false;
                            clear_value();
                            break;
                        }
                        else
                        {
                            // For other errors every value is invalidated and the rest of this
                            // pass is skipped, but _pollLoop stays set, so polling retries on the
                            // same connection after Poll_Time.
                            clear_value();
                            break;
                        }
                    }
                }
                
                // This also runs after a break, so each failed pass still waits Poll_Time before
                // _pollLoop is checked again.
                Thread.Sleep(Poll_Time);
            }
        }
        /// <summary>
        /// Returns the array that polling updates in place, and takes no lock to do so.
        /// </summary>
        public Results[] Monitor()
        {
            return Result;
        }

        /// <summary>
        /// Marks every entry as not read, keeping each one's address.
        /// </summary>
        private void clear_value()
        {
            for (int i = 0; i < registers_adr.Length; i++)
            {
                Result[i].reg_val = 32767;
                Result[i].reg_stat = REG_ERROR.ERROR;
            }

        }

        /// <summary>
        /// Only clears _connectLoop, so the call returns before the connection is closed; the
        /// running loop closes it at its next check.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                _connectLoop = false;

            }
            catch { }
        }
        public void Close_Debug()
        {
            try
            {
                DebugEnabled = false;
            }
            catch { }
        }
        private void Check_null()
        {
            if (IP == null)
            {
                throw new Exception("IP parameter cannot be null");
            }
            if (Port == 0)
            {
                throw new Exception("Port parameter cannot be null");
            }
            if (slave == 0)
            {
                throw new Exception("slave Parameter cannot be null");
            }
        }

        /// <summary>
        /// Timeout sets both the read and write timeouts of the transport. Timeout, TimewaitToRetry
        /// and Poll_Time are milliseconds, and Retry is a count.
        /// </summary>
        public int Timeout = 1000;
        public int Retry = 10;
        public int TimewaitToRetry = 1000;
        public int Poll_Time = 500;
    }
}
