// Replacement for the NModbus4 library: Modbus RTU framing, slave address, PDU and CRC-16.
using System;
using System.IO;
using Modbus.Serial;
using Modbus.Utility;

namespace Modbus.IO
{
    public class ModbusRtuTransport : ModbusTransport
    {
        private readonly SerialPortAdapter port;

        public ModbusRtuTransport(SerialPortAdapter port)
        {
            this.port = port;
        }

        public override int ReadTimeout { get { return port.ReadTimeout; } set { port.ReadTimeout = value; } }
        public override int WriteTimeout { get { return port.WriteTimeout; } set { port.WriteTimeout = value; } }

        protected override byte[] Exchange(byte slaveAddress, byte[] pdu)
        {
            byte[] frame = new byte[pdu.Length + 3];
            frame[0] = slaveAddress;
            pdu.CopyTo(frame, 1);
            ModbusUtility.CalculateCrc(frame, frame.Length - 2).CopyTo(frame, frame.Length - 2);
            port.DiscardInBuffer();
            port.Write(frame, 0, frame.Length);

            // Slave address, function code, then the byte count (or the exception code).
            byte[] head = new byte[3];
            ReadExactly(port.Read, head);
            // Every normal reply is sized by its byte-count field, which fits functions 1 to 4;
            // NModbus4 sizes replies by function code, so it also reads the fixed-length replies
            // to writes.
            byte[] tail = new byte[(head[1] & 0x80) != 0 ? 2 : head[2] + 2];
            ReadExactly(port.Read, tail);
            byte[] reply = new byte[head.Length + tail.Length];
            head.CopyTo(reply, 0);
            tail.CopyTo(reply, head.Length);

            byte[] crc = ModbusUtility.CalculateCrc(reply, reply.Length - 2);
            if (crc[0] != reply[reply.Length - 2] || crc[1] != reply[reply.Length - 1])
                throw new IOException("Checksum of the reply is wrong.");
            if (reply[0] != slaveAddress)
                throw new IOException("Reply came from slave " + reply[0] + ", not " + slaveAddress + ".");
            byte[] replyPdu = new byte[reply.Length - 3];
            Array.Copy(reply, 1, replyPdu, 0, replyPdu.Length);
            return replyPdu;
        }
    }
}
