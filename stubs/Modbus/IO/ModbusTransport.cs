// Replacement for the NModbus4 library: sends a request PDU to a slave and returns the reply PDU,
// retrying after an I/O error or a timeout.
using System;
using System.IO;
using System.Threading;

namespace Modbus.IO
{
    public abstract class ModbusTransport
    {
        /// <summary>Milliseconds; -1 waits for ever.</summary>
        public virtual int ReadTimeout { get; set; } = -1;
        public virtual int WriteTimeout { get; set; } = -1;
        public int Retries { get; set; } = 3;
        public int WaitToRetryMilliseconds { get; set; } = 250;
        /// <summary>A TCP reply this many transactions old or less is skipped and the next one read.</summary>
        public uint RetryOnOldResponseThreshold { get; set; }

        public byte[] UnicastMessage(byte slaveAddress, byte[] pdu)
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    return Exchange(slaveAddress, pdu);
                }
                catch (Exception e) when ((e is IOException || e is TimeoutException) && attempt < Retries)
                {
                    Thread.Sleep(WaitToRetryMilliseconds);
                }
            }
        }

        protected abstract byte[] Exchange(byte slaveAddress, byte[] pdu);

        /// <summary>Fills the whole buffer; a closed link is an IOException.</summary>
        protected static void ReadExactly(Func<byte[], int, int, int> read, byte[] buffer)
        {
            for (int done = 0; done < buffer.Length; )
            {
                int n = read(buffer, done, buffer.Length - done);
                if (n <= 0)
                    throw new IOException("Unable to read data from the transport connection: the connection was closed.");
                done += n;
            }
        }
    }
}
