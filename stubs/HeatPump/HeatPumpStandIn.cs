// Stand-in for the heat pump behind the bus gateway: a device is not rebuilt. It plays an outdoor
// unit, an EHS unit and one or more hydro units on channel 0, so that the program's code can run
// against a bus on this machine. Usage: HeatPump [port] [model information] [hydro unit count]
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TalbeNia.Communicator.NASA;
using TalbeNia.Shared.NASA;

namespace HeatPump
{
    public class HeatPumpStandIn
    {
        private const ushort FsvMessage = 0x4612;

        public class FsvEntry
        {
            public byte Type;
            public byte Step;
            public short Min;
            public short Max;
            public short Value;
        }

        public class Unit
        {
            public NAddress Address;
            public ushort NotifyNumber;
            public int NotifyValue;
            public Dictionary<int, FsvEntry> Fsv = new Dictionary<int, FsvEntry>();
            public Dictionary<ushort, int> Messages = new Dictionary<ushort, int>();
        }

        private readonly TcpListener _listener;
        private readonly List<NetworkStream> _clients = new List<NetworkStream>();
        private Timer _notifyTimer;

        public List<Unit> Units = new List<Unit>();

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        public HeatPumpStandIn(int port, int modelInformation, int hydroUnits)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            Units.Add(NewUnit(NAddress.AddressClass.OuterUnit, 0, 0x8201, 200));
            Units.Add(NewUnit(NAddress.AddressClass.EHS, 1, 0x4204, 350));
            for (int i = 1; i <= hydroUnits; i++)
                Units.Add(NewUnit(NAddress.AddressClass.H1Control, (byte)i, 0x4001, modelInformation));
        }

        private static Unit NewUnit(NAddress.AddressClass addressClass, byte setAddress, ushort notifyNumber, int notifyValue)
        {
            Unit unit = new Unit { Address = new NAddress(addressClass, 0, setAddress), NotifyNumber = notifyNumber, NotifyValue = notifyValue };
            unit.Fsv[1051] = new FsvEntry { Type = 1, Step = 5, Min = 300, Max = 700, Value = 550 };
            unit.Fsv[2031] = new FsvEntry { Type = 1, Step = 5, Min = -50, Max = 600, Value = 250 };
            unit.Fsv[2093] = new FsvEntry { Type = 0, Step = 1, Min = 0, Max = 1, Value = 1 };
            unit.Fsv[3043] = new FsvEntry { Type = 2, Step = 1, Min = 0, Max = 23, Value = 6 };
            return unit;
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8899;
            int model = args.Length > 1 ? int.Parse(args[1]) : 121;
            int hydroUnits = args.Length > 2 ? int.Parse(args[2]) : 1;
            HeatPumpStandIn standIn = new HeatPumpStandIn(port, model, hydroUnits);
            standIn.Start();
            Console.WriteLine("Heat pump stand-in on 127.0.0.1:" + standIn.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            _listener.Start();
            _listener.BeginAcceptTcpClient(Accept, null);
            _notifyTimer = new Timer(state => Notify(), null, 0, 1000);
        }

        public void Stop()
        {
            _notifyTimer.Dispose();
            _listener.Stop();
            lock (_clients)
            {
                foreach (NetworkStream client in _clients)
                    client.Close();
            }
        }

        private void Accept(IAsyncResult result)
        {
            TcpClient client;
            try
            {
                client = _listener.EndAcceptTcpClient(result);
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            NetworkStream stream = client.GetStream();
            lock (_clients)
            {
                _clients.Add(stream);
            }
            new Thread(() => Read(stream)) { IsBackground = true }.Start();
            _listener.BeginAcceptTcpClient(Accept, null);
        }

        private void Read(NetworkStream stream)
        {
            NPacketTokenizer tokenizer = new NPacketTokenizer();
            tokenizer.PacketReceived += (sender, e) => Answer(stream, NPacket.Decode(e.Data));
            byte[] buffer = new byte[1024];
            try
            {
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                    tokenizer.Receive(buffer, count);
            }
            catch (Exception)
            {
            }
            lock (_clients)
            {
                _clients.Remove(stream);
            }
        }

        private void Notify()
        {
            foreach (Unit unit in Units)
            {
                NPacket packet = NPacket.Create(NAddress.Parse("B0.FF.FF", true), NPacketType.Notification, NDataType.NValue);
                packet.Sa = unit.Address;
                packet.MessageSetList.Add(new NMessageSet(unit.NotifyNumber, unit.NotifyValue));
                lock (_clients)
                {
                    foreach (NetworkStream client in _clients)
                        Send(client, packet);
                }
            }
        }

        private static void Send(NetworkStream stream, NPacket packet)
        {
            byte[] frame = packet.Encode();
            try
            {
                lock (stream)
                {
                    stream.Write(frame, 0, frame.Length);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Applies the writes of a Request or Set to the addressed unit and answers with a
        /// Response of the same packet number; an FSV request is answered with the id's record.
        /// </summary>
        private void Answer(NetworkStream stream, NPacket request)
        {
            Unit unit = Units.Find(u => u.Address.Key == request.Da.Key);
            NPacketType type = request.Command.PacketType;
            if (unit == null || (type != NPacketType.Request && type != NPacketType.Set))
                return;

            NPacket response = new NPacket();
            response.Sa = unit.Address;
            response.Da = request.Sa;
            response.Command = new NCommand(0, NPacketType.Response, request.Command.DataType, request.Command.PacketNumber);
            lock (unit)
            {
                foreach (NMessageSet message in request.MessageSetList)
                {
                    if (message.MessageNumber == FsvMessage)
                        response.MessageSetList.Add(new NMessageSet(FsvMessage, ApplyFsv(unit, message.Structure)));
                    else if (type == NPacketType.Set)
                    {
                        unit.Messages[message.MessageNumber] = message.MsgValue;
                        Console.WriteLine(unit.Address + " message 0x" + message.MessageNumber.ToString("X4") + " = " + message.MsgValue);
                    }
                }
            }
            Send(stream, response);
        }

        /// <summary>
        /// A structure whose byte 11 is 1 writes the value in bytes 12-13. The answer is the id's
        /// record: used flag, step, type, minimum, maximum and value; 254 marks an id not held.
        /// </summary>
        private static byte[] ApplyFsv(Unit unit, byte[] structure)
        {
            int id = (structure[0] << 8) | structure[1];
            byte[] record = new byte[13];
            record[0] = structure[0];
            record[1] = structure[1];
            FsvEntry entry;
            if (!unit.Fsv.TryGetValue(id, out entry))
            {
                record[2] = 254;
                return record;
            }
            if (structure.Length >= 14 && structure[11] == 1)
            {
                entry.Value = (short)((structure[12] << 8) | structure[13]);
                Console.WriteLine(unit.Address + " FSV " + id + " = " + entry.Value);
            }
            record[2] = 1;
            record[3] = entry.Step;
            record[4] = entry.Type;
            short[] values = { entry.Min, entry.Max, entry.Value };
            for (int i = 0; i < values.Length; i++)
            {
                record[5 + i * 2] = (byte)(values[i] >> 8);
                record[6 + i * 2] = (byte)values[i];
            }
            return record;
        }
    }
}
