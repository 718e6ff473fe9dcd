/*
 * Talks to the bus over TCP. Connect opens the socket and starts a background reader that pushes
 * every received chunk into the tokenizer, which is also the packet source given to the parser.
 * Decoded packets come back from the parser through Parser_NasaPacketReceived on the reader
 * thread. NSend writes an encoded packet and blocks until a Response arrives from the destination
 * with the same packet number, or the timeout passes. The sending threads and the reader share
 * _pendingResponses, and every access to it is made under its own lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;
using System.Xml.XPath;
using TalbeNia.Communicator.NASA;
using TalbeNia.Shared.NASA;

namespace TalbeNia.Service
{
    public enum CrpState
    {
        Done,
        Timeout,
        /// <summary>
        /// SUCCESS is an alias with the same value as Done, so the two compare equal.
        /// </summary>
        SUCCESS = Done
    }

    public class CrpResult
    {
        public CrpState State { get; private set; }

        public CrpResult(CrpState state)
        {
            State = state;
        }
    }

    /// <summary>
    /// The TCP connection to the bus gateway. A reader thread feeds the tokenizer, which the
    /// parser listens to. NSend waits for the Response that carries the sent packet's number.
    /// </summary>
    public class CommunicationService
    {
        private readonly NPacketTokenizer _tokenizer = new NPacketTokenizer();
        /// <summary>
        /// Keyed by destination unit and packet number, as built by ResponseKey. Each entry lasts
        /// only for one NSend call.
        /// </summary>
        private readonly Dictionary<int, ManualResetEvent> _pendingResponses = new Dictionary<int, ManualResetEvent>();
        private TcpClient _client;
        private NetworkStream _stream;

        public NPacketParser Parser { get; private set; }

        /// <summary>How long NSend waits for a Response, in milliseconds.</summary>
        public int ResponseTimeout { get; set; }

        public CommunicationService()
        {
            ResponseTimeout = 3000;
            Parser = new NPacketParser();
            Parser.PacketTokenizer = _tokenizer;
            Parser.NasaPacketReceived += Parser_NasaPacketReceived;
        }

        public void Connect(string host, int port)
        {
            _client = new TcpClient(host, port);
            _stream = _client.GetStream();
            Thread reader = new Thread(ReadLoop);
            // As a background thread, the reader does not keep the process alive after the main
            // window closes.
            reader.IsBackground = true;
            // The stream is passed in, so the loop keeps the stream it was started with even after
            // Disconnect clears _stream.
            reader.Start(_stream);
        }

        public void Disconnect()
        {
            if (_client != null)
                _client.Close();
            _client = null;
            _stream = null;
        }

        public XPathNavigator GetMsgInfo(ushort messageNumber)
        {
            return Parser.GetMessageInfo(messageNumber);
        }

        public CrpResult NSend(NPacket packet)
        {
            // The field is read once, so a Disconnect during the call cannot null it partway
            // through. With no connection, the send reports Timeout at once.
            NetworkStream stream = _stream;
            if (stream == null)
                return new CrpResult(CrpState.Timeout);

            int key = ResponseKey(packet.Da, packet.Command.PacketNumber);
            ManualResetEvent answered = new ManualResetEvent(false);
            // The entry is registered before the write, so a Response that arrives quickly still
            // finds it.
            lock (_pendingResponses)
            {
                _pendingResponses[key] = answered;
            }
            try
            {
                byte[] frame = packet.Encode();
                stream.Write(frame, 0, frame.Length);
                // WaitOne returns false after ResponseTimeout milliseconds. At the default of
                // 3000, a silent unit gives Timeout after three seconds.
                return new CrpResult(answered.WaitOne(ResponseTimeout) ? CrpState.Done : CrpState.Timeout);
            }
            catch (Exception ex)
            {
                // A failed encode or write is reported the same way as a missing answer.
                Debug.WriteLine(ex.Message);
                return new CrpResult(CrpState.Timeout);
            }
            finally
            {
                // The entry is always removed, so a late Response finds nothing and is ignored.
                lock (_pendingResponses)
                {
                    _pendingResponses.Remove(key);
                }
            }
        }

        private static int ResponseKey(NAddress unit, byte packetNumber)
        {
            // The packet number fills the low byte and the unit's Key the bits above it. For
            // example, Key 5 and number 7 give 0x507.
            return (unit.Key << 8) | packetNumber;
        }

        private void Parser_NasaPacketReceived(object sender, NPacketReceivedEventArgs e)
        {
            // This runs on the reader thread, and only a Response can complete a waiting send.
            if (e.Packet.Command.PacketType != NPacketType.Response)
                return;

            ManualResetEvent answered;
            lock (_pendingResponses)
            {
                // A Response is matched by its source address, which was the destination of the
                // request.
                if (_pendingResponses.TryGetValue(ResponseKey(e.Packet.Sa, e.Packet.Command.PacketNumber), out answered))
                    answered.Set();
            }
        }

        private void ReadLoop(object state)
        {
            NetworkStream stream = (NetworkStream)state;
            byte[] buffer = new byte[1024];
            try
            {
                int count;
                // Read returning 0 means the peer closed the connection, which ends the loop. An
                // exception, including one from a closed socket, also ends it and is only logged.
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                    _tokenizer.Receive(buffer, count);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }
    }
}
