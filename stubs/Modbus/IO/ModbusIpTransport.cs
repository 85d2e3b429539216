// Replacement for the NModbus4 library: Modbus TCP framing, a 7-byte MBAP header before each PDU.
using System;
using System.IO;
using System.Net.Sockets;
using Modbus.Utility;

namespace Modbus.IO
{
    public class ModbusIpTransport : ModbusTransport
    {
        private readonly NetworkStream stream;
        private ushort transactionId;

        public ModbusIpTransport(TcpClient client)
        {
            stream = client.GetStream();
        }

        protected override byte[] Exchange(byte slaveAddress, byte[] pdu)
        {
            stream.ReadTimeout = ReadTimeout;
            stream.WriteTimeout = WriteTimeout;
            // Unlike NModbus4, which raises the id under a lock and wraps from 65535 to 1, this
            // increment takes no lock and wraps to 0.
            ushort id = ++transactionId;
            byte[] frame = new byte[7 + pdu.Length];
            ModbusUtility.PutUInt16(frame, 0, id);
            ModbusUtility.PutUInt16(frame, 4, (ushort)(pdu.Length + 1));
            frame[6] = slaveAddress;
            pdu.CopyTo(frame, 7);
            stream.Write(frame, 0, frame.Length);

            while (true)
            {
                byte[] header = new byte[7];
                ReadExactly(stream.Read, header);
                int length = ModbusUtility.GetUInt16(header, 4);
                if (ModbusUtility.GetUInt16(header, 2) != 0 || length < 2)
                    throw new IOException("Received a frame that is not Modbus TCP.");
                byte[] reply = new byte[length - 1];
                ReadExactly(stream.Read, reply);
                ushort replyId = ModbusUtility.GetUInt16(header, 0);
                if (replyId == id)
                    return reply;
                if ((ushort)(id - replyId) > RetryOnOldResponseThreshold)
                    throw new IOException("Received reply to transaction " + replyId + " while waiting for " + id + ".");
            }
        }
    }
}
