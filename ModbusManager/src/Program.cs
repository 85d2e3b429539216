/*
 * Lists the supported communication modes and runs a console demo that polls registers 1 to 3 of a
 * local Modbus TCP slave on port 502. It uses 5, then 6 after Enter, as the third Reader argument.
 */
using System;
using ReadModbusTCP;

namespace ModbusManager
{
    //SUPPORTED COMMUNICATION TYPES
    public enum ModbusMode
    {
        TCP,
        RTU,
        SQL,
        CAL,
        ASTCP,
        ASRTU,
        MySQL
    }


    class Program
    {
        static void Main(string[] args)
        {
            ModbusManager manager = new ModbusManager();

            ushort[] regAdrs = new ushort[] { 1,2,3};
            // One type per address, kept parallel to regAdrs.
            byte[] types = new byte[] { (byte)DataType.READ_HOLDING_REGISTERS, (byte)DataType.READ_HOLDING_REGISTERS, (byte)DataType.READ_HOLDING_REGISTERS };
            Reader reader = new Reader("127.0.0.1", 502, 5 , regAdrs, types);
            manager.Workers.Add(reader);
            manager.Start();
            Console.WriteLine("GOOOO");
            Console.ReadLine();
            // The old reader is stopped and removed before its replacement is added, and Start is
            // called again.
            reader.Stop();
            manager.Workers.Remove(reader);

            reader = new Reader("127.0.0.1", 502, 6, regAdrs, types);
            manager.Workers.Add(reader);
            manager.Start();
            Console.ReadLine();
        }
    }
}
