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
            ReadModbus_Master master = new ReadModbus_Master("192.168.127.223", 502, 1, new ushort[] { 1, 2, 3 }, dataType);
            Console.WriteLine("Created");
            // Run only returns after Disconnect ends the connect loop, so this outer loop restarts
            // polling whenever that happens.
            while (true)
            {
                master.Run();
                Console.WriteLine("wait");
            }

        }
    }
}
