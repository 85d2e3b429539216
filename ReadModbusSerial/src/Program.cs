/*
 * Creates a poller with no port configured and never calls Run on it, then prints a heartbeat once
 * a second forever.
 */
using System;
using ReadModbusSerial;

namespace ReadModbusSerial
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("Start");
            ReadModbusSerial readModbusSerial = new ReadModbusSerial();
            Console.WriteLine("Created");
            while (true)
            {
                Console.WriteLine("wait");
                System.Threading.Thread.Sleep(1000);
            }
        }
    }
}
