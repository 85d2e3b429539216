// Device stand-in, not a real field device: a Modbus slave over TCP and RTU and an ASCII module over TCP
// and serial, holding the values given on its command line and printing each request it answers.
//   DeviceStandIn [--tcp PORT] [--rtu PATH] [--ascii-tcp PORT] [--ascii-serial PATH]
//                 [SLAVE:ADDRESS=VALUE ...] [ascii:ADDRESS=V1,...,V8 ...]
// One value table a slave serves all four read functions (coils and inputs read as value != 0); an
// address it does not hold answers "illegal data address"; a slave or module it does not hold stays silent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Modbus.Data;
using Modbus.Message;
using Modbus.Utility;

namespace DeviceStandIn
{
    public class DeviceStandIn
    {
        public readonly Dictionary<(byte, ushort), ushort> Registers = new Dictionary<(byte, ushort), ushort>();
        public readonly Dictionary<byte, double[]> AsciiModules = new Dictionary<byte, double[]>();
        public readonly List<string> Requests = new List<string>();
        private readonly List<IDisposable> links = new List<IDisposable>();

        public static void Main(string[] args)
        {
            DeviceStandIn device = new DeviceStandIn();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--tcp") Console.WriteLine("Modbus TCP on port " + device.ServeTcp(int.Parse(args[++i]), false));
                else if (args[i] == "--ascii-tcp") Console.WriteLine("ASCII TCP on port " + device.ServeTcp(int.Parse(args[++i]), true));
                else if (args[i] == "--rtu") device.ServeSerial(args[++i], false);
                else if (args[i] == "--ascii-serial") device.ServeSerial(args[++i], true);
                else device.Hold(args[i]);
            }
            Console.WriteLine("Device stand-in ready; Enter stops it");
            Console.ReadLine();
            device.Stop();
        }

        /// <summary>Takes "SLAVE:ADDRESS=VALUE" or "ascii:ADDRESS=V1,...,V8".</summary>
        public void Hold(string value)
        {
            string[] parts = value.Split(':', '=');
            if (parts[0] == "ascii")
                AsciiModules[byte.Parse(parts[1])] = parts[2].Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            else
                Registers[(byte.Parse(parts[0]), ushort.Parse(parts[1]))] = ushort.Parse(parts[2]);
        }

        /// <summary>Answers a Modbus request PDU, or null when the slave is not held.</summary>
        public byte[] Answer(byte slave, byte[] pdu)
        {
            if (!Registers.Keys.Any(k => k.Item1 == slave))
                return null;
            ReadRequest request = ReadRequest.FromPdu(pdu);
            Log("Modbus slave " + slave + " function " + request.FunctionCode + " address " + request.StartAddress + " count " + request.NumberOfPoints);
            if (request.FunctionCode < ReadRequest.ReadCoils || request.FunctionCode > ReadRequest.ReadInputRegisters)
                return ReadRequest.ExceptionResponse(request.FunctionCode, 1);
            ushort[] values = new ushort[request.NumberOfPoints];
            for (int i = 0; i < values.Length; i++)
                if (!Registers.TryGetValue((slave, (ushort)(request.StartAddress + i)), out values[i]))
                    return ReadRequest.ExceptionResponse(request.FunctionCode, 2);
            byte[] data = request.ReadsBits ? PointConverter.FromBooleans(values.Select(v => v != 0).ToArray()) : PointConverter.FromRegisters(values);
            return ReadRequest.NormalResponse(request.FunctionCode, data);
        }

        /// <summary>Answers "#AA\r" with "&gt;" and the module's eight signed values, then "\r".</summary>
        public string AnswerAscii(string command)
        {
            byte address;
            if (!command.StartsWith("#") || !byte.TryParse(command.Substring(1).Trim(), NumberStyles.HexNumber, null, out address)
                || !AsciiModules.ContainsKey(address))
                return null;
            Log("ASCII module " + address);
            return ">" + string.Concat(AsciiModules[address].Select(v => v.ToString("+00.000;-00.000", CultureInfo.InvariantCulture))) + "\r";
        }

        public int ServeTcp(int port, bool ascii)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            lock (links) links.Add(new Closer(listener.Stop));
            Run(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (links) links.Add(client);
                    Stream stream = client.GetStream();
                    Run(() => { if (ascii) ServeAscii(stream); else ServeModbusTcp(stream); });
                }
            });
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public void ServeSerial(string path, bool ascii)
        {
            SerialPort port = new SerialPort(path, 9600);
            port.Open();
            lock (links) links.Add(port);
            Run(() => { if (ascii) ServeAscii(port.BaseStream); else ServeModbusRtu(port.BaseStream); });
        }

        public void Stop()
        {
            lock (links) { links.ForEach(l => l.Dispose()); links.Clear(); }
        }

        private void ServeModbusTcp(Stream stream)
        {
            while (true)
            {
                byte[] header = ReadExactly(stream, 7);
                byte[] pdu = ReadExactly(stream, ModbusUtility.GetUInt16(header, 4) - 1);
                byte[] reply = Answer(header[6], pdu);
                if (reply == null) continue;
                ModbusUtility.PutUInt16(header, 4, (ushort)(reply.Length + 1));
                stream.Write(header.Concat(reply).ToArray());
            }
        }

        private void ServeModbusRtu(Stream stream)
        {
            // Frames are always cut at exactly 8 bytes here, whereas a Modbus RTU slave delimits
            // frames by silence on the line, so a request of any other length would put this loop
            // out of step with the master.
            while (true)
            {
                // A read request is 8 bytes: slave, function, start, count and CRC.
                byte[] frame = ReadExactly(stream, 8);
                if (!ModbusUtility.CalculateCrc(frame, 6).SequenceEqual(frame.Skip(6)))
                    continue;
                byte[] reply = Answer(frame[0], frame.Skip(1).Take(5).ToArray());
                if (reply == null) continue;
                byte[] answer = new byte[] { frame[0] }.Concat(reply).ToArray();
                stream.Write(answer.Concat(ModbusUtility.CalculateCrc(answer, answer.Length)).ToArray());
            }
        }

        private void ServeAscii(Stream stream)
        {
            StringBuilder command = new StringBuilder();
            while (true)
            {
                char c = (char)ReadExactly(stream, 1)[0];
                if (c != '\r') { command.Append(c); continue; }
                string reply = AnswerAscii(command.ToString());
                command.Clear();
                if (reply != null) stream.Write(Encoding.ASCII.GetBytes(reply));
            }
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            stream.ReadExactly(buffer);
            return buffer;
        }

        private void Log(string line)
        {
            Console.WriteLine(line);
            lock (Requests) Requests.Add(line);
        }

        /// <summary>Runs a serving loop on a background thread; a closed link ends it.</summary>
        private static void Run(Action loop)
        {
            new Thread(() => { try { loop(); } catch (Exception) { } }) { IsBackground = true }.Start();
        }

        private class Closer : IDisposable
        {
            private readonly Action close;
            public Closer(Action close) { this.close = close; }
            public void Dispose() { close(); }
        }
    }
}
