// Replacement for the NModbus4 library: CRC-16 of Modbus RTU frames and big-endian words.
namespace Modbus.Utility
{
    public static class ModbusUtility
    {
        /// <summary>CRC-16 (polynomial 0xA001, start 0xFFFF), low byte first as it goes on the wire.</summary>
        public static byte[] CalculateCrc(byte[] data, int length)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return new byte[] { (byte)crc, (byte)(crc >> 8) };
        }

        public static ushort GetUInt16(byte[] data, int index)
        {
            return (ushort)((data[index] << 8) | data[index + 1]);
        }

        public static void PutUInt16(byte[] data, int index, ushort value)
        {
            data[index] = (byte)(value >> 8);
            data[index + 1] = (byte)value;
        }
    }
}
