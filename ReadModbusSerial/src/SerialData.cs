/*
 * Describes one slave to poll. DataTypes gives the read function for each address, and it must be
 * null or match RegisAddress in length.
 */
namespace ReadModbusSerial
{
    public class SerialData
    {
        public byte SlaveID;
        public ushort[] RegisAddress;
        public DataType[] DataTypes;
    }
    public enum DataType
    {
        READ_COILS = 1,
        READ_DISCRETE_INPUTS = 2,
        READ_HOLDING_REGISTERS = 3,
        READ_INPUT_REGISTERS = 4
    }
}
