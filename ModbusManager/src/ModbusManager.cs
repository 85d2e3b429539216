/*
 * Starts and stops a list of Reader workers together: Start and Stop walk Workers in list order
 * and skip null entries, and the whole list can be replaced through its setter.
 */
using System.Collections.Generic;
using System.IO.Ports;
using ReadModbusTCP;
using ReadModbusSerial;

namespace ModbusManager
{
    public class ModbusManager
    {
        public ModbusManager()
        {
            Workers = new List<Reader>();
        }

        public List<Reader> Workers { get; set; }

        public void Start()
        {
            foreach (Reader w in Workers)
            {
                if (w != null)
                    w.Start();
            }
        }

        public void Stop()
        {
            foreach (Reader w in Workers)
            {
                if (w != null)
                    w.Stop();
            }
        }
    }
}
