/*
 * Polls Modbus RTU slaves over one serial port and keeps the latest value and status of every
 * requested address in a results table that Monitor hands out. A port must be supplied through Set
 * or the five-argument constructor before Run is called. Run builds the table from the SerialData
 * array and then loops: ConnectDevice opens the port, read_modbus_serial reads each address in
 * turn until an error or Stop clears _pollLoop, the port is closed, and Run connects again. Stop
 * and Disconnect end these loops by clearing the plain bool flags that the polling thread checks.
 */
using System;
using System.Linq;
using System.IO.Ports;


namespace ReadModbusSerial
{
    /// <summary>
    /// Blocking poller: Run does not return until Stop or Disconnect clears _connectLoop, so it needs
    /// its own thread.
    /// </summary>
    public class ReadModbusSerial
    {
        #region Instance
        public int _Test;
        /// <summary>
        /// Stays null until Set or the five-argument constructor runs, and Run refuses to start
        /// without it.
        /// </summary>
        public SerialPort serialPort;
        /// <summary>
        /// Replaced on every connect attempt, and every new master wraps this same serialPort.
        /// </summary>
        public Modbus.Device.ModbusSerialMaster Master;
        /// <summary>
        /// Holds one Result per SerialData entry at the same index, and reg[j] belongs to
        /// RegisAddress[j]; it stays null until Run.
        /// </summary>
        Result[] results;
        #endregion
        #region Param
        /// <summary>
        /// Holds the outcome of the latest ConnectDevice call.
        /// </summary>
        public bool Connect_device = false;
        /// <summary>
        /// Keeps Run reconnecting while set, and only Stop and Disconnect clear it.
        /// </summary>
        bool _connectLoop = true;
        /// <summary>
        /// Keeps the read loop going while set; a non-exception read error clears it to force a
        /// reconnect, and Stop clears it to end polling.
        /// </summary>
        bool _pollLoop = true;
        /// <summary>
        /// Used in milliseconds for both the read and write timeouts. This and the next two
        /// settings take effect only at the next connect.
        /// </summary>
        public int Timeout = 1000;
        public int Retry = 1;
        public int TimewaitToRetry = 500;
        /// <summary>
        /// Sets the sleep in milliseconds between full passes over all slaves.
        /// </summary>
        public int Poll_Time = 500;
        #endregion

        /// <summary>
        /// Any successful read sets it back to Normal, so it reflects the most recent outcome.
        /// </summary>
        public ErrorMessage Error_Message = ErrorMessage.Normal;
        public enum ErrorMessage
        {
            Normal = 1,
            Operation_Has_Timeout = 2,
            Port_Already_Is_Open = 3,
            Something_Be_Null_In_Serial_Data = 4,
            The_Port_Does_Not_Exist = 5
        }

        /// <summary>
        /// Only configures the port; ConnectDevice opens it later.
        /// </summary>
        public ReadModbusSerial(string Portname, int BaudRate, int DataBits, System.IO.Ports.Parity parity, System.IO.Ports.StopBits stopbits)
        {
            serialPort = new SerialPort(Portname);
            serialPort.BaudRate = BaudRate;
            serialPort.DataBits = DataBits;
            serialPort.Parity = parity;
            serialPort.StopBits = stopbits;
        }

        public ReadModbusSerial()
        {
        }

        /// <summary>
        /// Swaps in a new unopened SerialPort and does not close the one it replaces.
        /// </summary>
        public void Set(string Portname, int BaudRate, int DataBits, System.IO.Ports.Parity parity, System.IO.Ports.StopBits stopbits)
        {
            serialPort = new SerialPort(Portname);
            serialPort.BaudRate = BaudRate;
            serialPort.DataBits = DataBits;
            serialPort.Parity = parity;
            serialPort.StopBits = stopbits;
        }

                public void Run(SerialData[] Serial_Data)
        {
            // Called outside the try, so its own message reaches the caller unchanged.
            checknull();
            try
            {
                // Two entries with 3 and 1 addresses give results[0].reg of length 3 and
                // results[1].reg of length 1, with addresses filled in and values left at 0.
                results = new Result[Serial_Data.Length];
                for (int i = 0; i < Serial_Data.Length; i++)
                {
                    results[i] = new Result();
                    results[i].reg = new Reg[Serial_Data[i].RegisAddress.Length];
                    results[i].slave_id = Serial_Data[i].SlaveID;
                    for (int j = 0; j < Serial_Data[i].RegisAddress.Length; j++)
                    {
                        results[i].reg[j] = new Reg();
                        results[i].reg[j].reg_adr = Serial_Data[i].RegisAddress[j];
                    }
                }

                // Set again so that Run works after an earlier Stop or Disconnect.
                _connectLoop = true;
                while (_connectLoop)
                {
                    Connect_device = ConnectDevice();
                    if (Connect_device)
                    {
                        // A Stop during the open has cleared _connectLoop, so polling does not start.
                        _pollLoop = _connectLoop;
                        read_modbus_serial(Serial_Data, Master);
                    }
                    else
                    {
                        // A failed open marks every slave and register ERROR with value 32767, and
                        // the loop goes straight to another attempt.
                        for (int i = 0; i < results.Length; i++)
                        {
                            results[i].device_error = Device_Error.ERROR;
                            for (int j = 0; j < results[i].reg.Length; j++)
                            {
                                results[i].reg[j].reg_val = 32767;
                                results[i].reg[j].reg_stat = Reg_Error.ERROR;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception raised inside the try, not only one caused by a null, is reported
                // this way and replaced by a new Exception.
                Error_Message = ErrorMessage.Something_Be_Null_In_Serial_Data;
                throw new Exception("Something Be Null In SerialData");
            }
        }

        private bool ConnectDevice()
        {
            try
            {
                // Timeouts and retries are applied to the transport before the port is opened.
                Master = Modbus.Device.ModbusSerialMaster.CreateRtu(new Modbus.Serial.SerialPortAdapter(serialPort));
                Master.Transport.ReadTimeout = Master.Transport.WriteTimeout = Timeout;
                Master.Transport.Retries = Retry;
                Master.Transport.WaitToRetryMilliseconds = TimewaitToRetry;
                serialPort.Open();
                return true;
            }
            catch (Exception e)
            {
                // If the port was already open it is closed and false is returned, so the next
                // pass of Run's loop opens it afresh.
                if (e.Message.Contains("The port is already open."))
                {
                    serialPort.Close();
                }
                // Only this case sets Error_Message; other open failures leave it as it was.
                if (e.Message.Contains("The port '" + serialPort.PortName + "' does not exist."))
                {
                    Error_Message = ErrorMessage.The_Port_Does_Not_Exist;
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Clears only _connectLoop, so polling goes on until a read error ends it, and then Run
        /// returns instead of reconnecting.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                _connectLoop = false;
            }
            catch { }
        }


        /// <summary>
        /// Sends one request per address and reads a single register or bit each time.
        /// </summary>
        void read_modbus_serial(SerialData[] Serial, Modbus.Device.ModbusSerialMaster master)
        {
            while (_pollLoop)
            {
                for (int i = 0; i < Serial.Length; i++)
                {
                    for (int j = 0; j < Serial[i].RegisAddress.Length; j++)
                    {
                        try
                        {
                            ushort address = Serial[i].RegisAddress[j];
                            ushort[] read = new ushort[1];
                            if (Serial[i].DataTypes == null)
                            {
                                // The new array holds default values, which are 0 and match no
                                // DataType member, so every address falls to the default case and
                                // is read as a holding register.
                                Serial[i].DataTypes = new DataType[Serial[i].RegisAddress.Length];
                            }
                            else if (Serial[i].DataTypes.Length != Serial[i].RegisAddress.Length)
                            {
                                // A length mismatch falls to the catch's error branch and ends the
                                // poll cycle.
                                throw new Exception("Range Of Register Address not Equal Range Of DataType");
                            }

                            switch (Serial[i].DataTypes[j])
                            {
                                case DataType.READ_HOLDING_REGISTERS:
                                    read = master.ReadHoldingRegisters(Serial[i].SlaveID, address, 1);
                                    break;
                                case DataType.READ_INPUT_REGISTERS:
                                    read = master.ReadInputRegisters(Serial[i].SlaveID, address, 1);
                                    break;
                                case DataType.READ_COILS:
                                    bool[] coils = master.ReadCoils(Serial[i].SlaveID, address, 1);
                                    // A coil or discrete input is stored as 1 when on and 0 when
                                    // off.
                                    if (coils[0]) read[0] = 1;
                                    else read[0] = 0;
                                    break;
                                case DataType.READ_DISCRETE_INPUTS:
                                    bool[] inputs = master.ReadInputs(Serial[i].SlaveID, address, 1);
                                    if (inputs[0]) read[0] = 1;
                                    else read[0] = 0;
                                    break;
                                default:
                                    read = master.ReadHoldingRegisters(Serial[i].SlaveID, address, 1);
                                    break;
                            }

                            // A successful read sets the slave back to NORMAL even if an earlier
                            // address in the same pass got an exception reply.
                            results[i].device_error = Device_Error.NORMAL;
                            results[i].slave_id = Serial[i].SlaveID;
                            results[i].reg[j].reg_adr = Serial[i].RegisAddress[j];
                            results[i].reg[j].reg_val = read[0];
                            results[i].reg[j].reg_stat = Reg_Error.NORMAL;

                            Error_Message = ErrorMessage.Normal;
                        }
                        catch (Exception e)
                        {
                            // A timeout, or any other error that is not an exception reply, marks
                            // every register of this slave bad and leaves polling for a reconnect;
                            // break leaves only the inner loop, so later slaves are still read.
                            if (!(e is Modbus.SlaveException))
                            {
                                for (int _j = 0; _j < results[i].reg.Length; _j++)
                                {
                                    results[i].slave_id = Serial[i].SlaveID;
                                    results[i].reg[_j].reg_val = 32767;
                                    results[i].reg[_j].reg_stat = Reg_Error.ERROR;
                                    results[i].device_error = Device_Error.ERROR;
                                }
                                // Timeouts are recognised by the message text, and other errors
                                // leave Error_Message unchanged.
                                if (e.Message.Contains("The operation has timed out."))
                                    Error_Message = ErrorMessage.Operation_Has_Timeout;
                                this._pollLoop = false;
                                break;
                            }
                            else
                            {
                                // An exception reply from the slave marks only this address
                                // ILLEGAL_ADDRESS with value 32767. device_error and polling are
                                // left as they were.
                                results[i].slave_id = Serial[i].SlaveID;
                                results[i].reg[j].reg_adr = Serial[i].RegisAddress[j];
                                results[i].reg[j].reg_val = 32767;
                                results[i].reg[j].reg_stat = Reg_Error.ILLEGAL_ADDRESS;
                            }
                        }

                    }
                }System.Threading.Thread.Sleep(Poll_Time);
            }
            // The port is closed when the loop ends, and Run then reconnects unless _connectLoop
            // has been cleared.
            serialPort.Close();
        }
        /// <summary>
        /// Returns the same array the poll loop writes into, so its entries change while the caller
        /// reads them, and it is null before Run.
        /// </summary>
        public Result[] Monitor()
        {
            return results;
        }
        /// <summary>
        /// Clears both flags so that the read loop and the reconnect loop both end. If no port was
        /// set, the null access is swallowed by the empty catch.
        /// </summary>
        public void Stop()
        {
            try
            {
                this._connectLoop = false;
                this._pollLoop = false;
                if (serialPort.IsOpen)
                {
                    serialPort.Close();
                }
            }
            catch{}
        }
        private void checknull()
        {
            if (serialPort == null)
            {
                throw new Exception("SerialPort Cannot Be Null");
            }
        }
    }
}
