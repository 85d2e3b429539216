/*
 * Polls a Modbus TCP slave for holding registers 1, 2 and 3 of unit 1, taking the slave's address
 * from the first argument, and calls Run over and over.
 */
using System;
using System.Net.Sockets;
using Modbus;
using Modbus.IO;
using Modbus.Data;
using Modbus.Device;
using Modbus.Message;
using Modbus.Utility;


namespace ReadModbusTCP
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine(4);
            Console.WriteLine("Start");
            DataType[] dataType = { DataType.READ_HOLDING_REGISTERS, DataType.READ_HOLDING_REGISTERS, DataType.READ_HOLDING_REGISTERS };
            // The first argument sets the slave's address; 192.168.127.223 stays the default.
            string ip = args.Length > 0 ? args[0] : "192.168.127.223";
            // Port 502 is the standard Modbus TCP port, and the three addresses pair by index with
            // the three entries of dataType.
            ReadModbus_Master master = new ReadModbus_Master(ip, 502, 1, new ushort[] { 1, 2, 3 }, dataType);
            Console.WriteLine("Created");
            while (true)
            {
                master.Run();
                Console.WriteLine("wait");
            }

        }
    }
}
