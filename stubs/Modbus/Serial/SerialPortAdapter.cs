// Replacement for the NModbus4 library: the serial port an RTU master talks through.
using System.IO.Ports;

namespace Modbus.Serial
{
    /// <summary>
    /// Unlike NModbus4's, this adapter has no Dispose that disposes the port.
    /// </summary>
    public class SerialPortAdapter
    {
        private readonly SerialPort port;

        public SerialPortAdapter(SerialPort serialPort)
        {
            port = serialPort;
        }

        public int ReadTimeout { get { return port.ReadTimeout; } set { port.ReadTimeout = value; } }
        public int WriteTimeout { get { return port.WriteTimeout; } set { port.WriteTimeout = value; } }

        public void DiscardInBuffer() { port.DiscardInBuffer(); }
        public int Read(byte[] buffer, int offset, int count) { return port.Read(buffer, offset, count); }
        public void Write(byte[] buffer, int offset, int count) { port.Write(buffer, offset, count); }
    }
}
