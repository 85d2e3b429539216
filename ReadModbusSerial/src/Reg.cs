/*
 * Holds one polled address with its last value and status, where ILLEGAL_ADDRESS marks an
 * exception reply from the slave.
 */
namespace ReadModbusSerial
{
    public class Reg
    {
        public ushort reg_adr;
        public ushort reg_val;
        public Reg_Error reg_stat = Reg_Error.NORMAL;
    }
    public enum Reg_Error
    {
        NORMAL = 1,
        ILLEGAL_ADDRESS = 2,
        ERROR = 3
    }
}
