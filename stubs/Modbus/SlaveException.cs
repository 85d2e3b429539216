// Replacement for the NModbus4 library: the exception a slave's exception reply raises.
using System;

namespace Modbus
{
    public class SlaveException : Exception
    {
        public byte FunctionCode { get; }
        public byte SlaveExceptionCode { get; }

        public SlaveException(byte functionCode, byte slaveExceptionCode)
            : base("Exception of type 'Modbus.SlaveException' was thrown.\r\nFunction Code: " + functionCode
                   + "\r\nException Code: " + slaveExceptionCode)
        {
            FunctionCode = functionCode;
            SlaveExceptionCode = slaveExceptionCode;
        }
    }
}
