namespace ReadModbusSerial
{
    /// <summary>
    /// Latest values for one slave, with one Reg per configured address in the same order.
    /// </summary>
    public class Result
    {
        public byte slave_id;
        public Reg[] reg;
        public Device_Error device_error = Device_Error.NORMAL;
    }
    /// <summary>
    /// ERROR marks the whole slave after a failed connection, a timeout or another read error.
    /// </summary>
    public enum Device_Error
    {
        NORMAL = 1,
        ERROR = 2
    }
}
