using System;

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
            ModbusManager M = new ModbusManager();

            ushort[] trns = new ushort[] { 1,2,3};
            // Passing null dataTypes makes Array.ConvertAll throw.
            Reader reader = new Reader("127.0.0.1", 502, 5 , trns,null);
            M.Workers.Add(reader);
            M.Start();
            Console.WriteLine("GOOOO");
            Console.ReadLine();
            reader.Stop();

            reader = new Reader("127.0.0.1", 502, 6, trns, null);
            M.Workers.Add(reader);
            M.Start();
            Console.ReadLine();
        }
    }
}
