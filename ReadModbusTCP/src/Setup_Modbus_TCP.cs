/*
 * Bundles the same settings that ReadModbus_Master's constructor and Set take.
 */
namespace ReadModbusTCP
{
    public class Setup_Modbus_TCP
    {
        public string IP;
        public int Port;
        public byte Slave;
        public ushort[] Registers_Adr;
        public DataType[] DataType;

    }
}
