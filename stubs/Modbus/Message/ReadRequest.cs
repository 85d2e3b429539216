// Replacement for the NModbus4 library: the PDU of a read request (functions 1 to 4) and of its reply.
using System.IO;
using Modbus.Utility;

namespace Modbus.Message
{
    public class ReadRequest
    {
        public const byte ReadCoils = 1, ReadInputs = 2, ReadHoldingRegisters = 3, ReadInputRegisters = 4;

        public byte FunctionCode;
        public ushort StartAddress;
        public ushort NumberOfPoints;

        public ReadRequest(byte functionCode, ushort startAddress, ushort numberOfPoints)
        {
            FunctionCode = functionCode;
            StartAddress = startAddress;
            NumberOfPoints = numberOfPoints;
        }

        public bool ReadsBits { get { return FunctionCode == ReadCoils || FunctionCode == ReadInputs; } }

        /// <summary>Data bytes a normal reply carries for this request.</summary>
        public int ResponseByteCount { get { return ReadsBits ? (NumberOfPoints + 7) / 8 : 2 * NumberOfPoints; } }

        public byte[] ToPdu()
        {
            byte[] pdu = new byte[5];
            pdu[0] = FunctionCode;
            ModbusUtility.PutUInt16(pdu, 1, StartAddress);
            ModbusUtility.PutUInt16(pdu, 3, NumberOfPoints);
            return pdu;
        }

        public static ReadRequest FromPdu(byte[] pdu)
        {
            return new ReadRequest(pdu[0], ModbusUtility.GetUInt16(pdu, 1), ModbusUtility.GetUInt16(pdu, 3));
        }

        /// <summary>The data bytes of a reply to this request; an exception reply throws SlaveException.</summary>
        public byte[] ReadResponseData(byte[] pdu)
        {
            if (pdu[0] == (FunctionCode | 0x80))
                throw new SlaveException(pdu[0], pdu[1]);
            if (pdu[0] != FunctionCode || pdu.Length < 2 || pdu[1] != ResponseByteCount || pdu.Length != 2 + pdu[1])
                throw new IOException("Received a reply that does not answer function " + FunctionCode + ".");
            byte[] data = new byte[pdu[1]];
            System.Array.Copy(pdu, 2, data, 0, data.Length);
            return data;
        }

        public static byte[] NormalResponse(byte functionCode, byte[] data)
        {
            byte[] pdu = new byte[2 + data.Length];
            pdu[0] = functionCode;
            pdu[1] = (byte)data.Length;
            data.CopyTo(pdu, 2);
            return pdu;
        }

        public static byte[] ExceptionResponse(byte functionCode, byte exceptionCode)
        {
            return new byte[] { (byte)(functionCode | 0x80), exceptionCode };
        }
    }
}
