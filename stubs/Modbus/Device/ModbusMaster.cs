// Replacement for the NModbus4 library: the masters' read functions 1 to 4, and their factories.
using System.Net.Sockets;
using Modbus.Data;
using Modbus.IO;
using Modbus.Message;
using Modbus.Serial;

namespace Modbus.Device
{
    public abstract class ModbusMaster
    {
        public ModbusTransport Transport { get; }

        protected ModbusMaster(ModbusTransport transport)
        {
            Transport = transport;
        }

        /// <summary>
        /// NModbus4 throws ArgumentException when numberOfPoints is outside 1 to 2000 for coils and
        /// inputs, or 1 to 125 for registers; these reads pass any count to the slave unchecked.
        /// </summary>
        public bool[] ReadCoils(byte slaveAddress, ushort startAddress, ushort numberOfPoints)
        {
            return PointConverter.ToBooleans(Read(slaveAddress, ReadRequest.ReadCoils, startAddress, numberOfPoints), numberOfPoints);
        }

        public bool[] ReadInputs(byte slaveAddress, ushort startAddress, ushort numberOfPoints)
        {
            return PointConverter.ToBooleans(Read(slaveAddress, ReadRequest.ReadInputs, startAddress, numberOfPoints), numberOfPoints);
        }

        public ushort[] ReadHoldingRegisters(byte slaveAddress, ushort startAddress, ushort numberOfPoints)
        {
            return PointConverter.ToRegisters(Read(slaveAddress, ReadRequest.ReadHoldingRegisters, startAddress, numberOfPoints), numberOfPoints);
        }

        public ushort[] ReadInputRegisters(byte slaveAddress, ushort startAddress, ushort numberOfPoints)
        {
            return PointConverter.ToRegisters(Read(slaveAddress, ReadRequest.ReadInputRegisters, startAddress, numberOfPoints), numberOfPoints);
        }

        private byte[] Read(byte slaveAddress, byte functionCode, ushort startAddress, ushort numberOfPoints)
        {
            ReadRequest request = new ReadRequest(functionCode, startAddress, numberOfPoints);
            return request.ReadResponseData(Transport.UnicastMessage(slaveAddress, request.ToPdu()));
        }
    }

    public class ModbusIpMaster : ModbusMaster
    {
        private ModbusIpMaster(ModbusTransport transport) : base(transport) { }

        public static ModbusIpMaster CreateIp(TcpClient tcpClient)
        {
            return new ModbusIpMaster(new ModbusIpTransport(tcpClient));
        }
    }

    public class ModbusSerialMaster : ModbusMaster
    {
        private ModbusSerialMaster(ModbusTransport transport) : base(transport) { }

        public static ModbusSerialMaster CreateRtu(SerialPortAdapter serialResource)
        {
            return new ModbusSerialMaster(new ModbusRtuTransport(serialResource));
        }
    }
}
