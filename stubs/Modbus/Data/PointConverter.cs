// Replacement for the NModbus4 library: packing of coils, inputs and registers in a message's data bytes.
namespace Modbus.Data
{
    public static class PointConverter
    {
        public static bool[] ToBooleans(byte[] data, int count)
        {
            bool[] points = new bool[count];
            for (int i = 0; i < count; i++)
                points[i] = (data[i / 8] & (1 << (i % 8))) != 0;
            return points;
        }

        public static ushort[] ToRegisters(byte[] data, int count)
        {
            ushort[] registers = new ushort[count];
            for (int i = 0; i < count; i++)
                registers[i] = Utility.ModbusUtility.GetUInt16(data, 2 * i);
            return registers;
        }

        public static byte[] FromBooleans(bool[] points)
        {
            byte[] data = new byte[(points.Length + 7) / 8];
            for (int i = 0; i < points.Length; i++)
                if (points[i]) data[i / 8] |= (byte)(1 << (i % 8));
            return data;
        }

        public static byte[] FromRegisters(ushort[] registers)
        {
            byte[] data = new byte[2 * registers.Length];
            for (int i = 0; i < registers.Length; i++)
                Utility.ModbusUtility.PutUInt16(data, 2 * i, registers[i]);
            return data;
        }
    }
}
