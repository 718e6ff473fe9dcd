/*
 * Reassembles a byte stream into checked frames. Incoming bytes are appended to a shared buffer,
 * and whole frames are sliced off its front under a lock. Handlers run afterwards, outside the
 * lock. Resynchronisation goes one byte at a time: a bad start byte, length, end byte or CRC
 * discards only the first buffered byte, and the scan goes on from the next one.
 */
using System;
using System.Collections.Generic;
using TalbeNia.Shared.IO;
using TalbeNia.Shared.NASA;

namespace TalbeNia.Communicator.NASA
{
    /// <summary>
    /// Gathers received bytes, in chunks of any size, into frames. PacketReceived is raised once
    /// for each whole frame whose length, end byte and CRC hold; other bytes are dropped.
    /// </summary>
    public class NPacketTokenizer
    {
        private const int MaximumLength = 1024;

        private readonly List<byte> _buffer = new List<byte>();
        private readonly Crc16Ccitt _crc = new Crc16Ccitt(InitialCrcValue.Zeros);

        public event EventHandler<BytesReceiveEventArgs> PacketReceived;

        public void Receive(byte[] data, int count)
        {
            List<byte[]> frames = new List<byte[]>();
            lock (_buffer)
            {
                for (int i = 0; i < count; i++)
                    _buffer.Add(data[i]);

                while (_buffer.Count >= 3)
                {
                    if (_buffer[0] != NPacket.StartByte)
                    {
                        _buffer.RemoveAt(0);
                        continue;
                    }
                    // The length field counts the frame without its start and end bytes, so two is
                    // added. For example, length bytes 0x00 0x10 give a frame of 18 bytes.
                    int total = ((_buffer[1] << 8) | _buffer[2]) + 2;
                    // An impossible length is treated as a false start byte. MaximumLength also
                    // limits how long an unfinished frame can hold the front of the buffer.
                    if (total < NPacket.MinimumLength || total > MaximumLength)
                    {
                        _buffer.RemoveAt(0);
                        continue;
                    }
                    // The frame is not complete yet, so its bytes are kept and the next Receive
                    // call continues from them.
                    if (_buffer.Count < total)
                        break;

                    byte[] frame = _buffer.GetRange(0, total).ToArray();
                    // The CRC covers the bytes after the length field, up to the two CRC bytes.
                    // That is total - 6 bytes from index 3, leaving out start, length, CRC and
                    // end.
                    ushort crc = _crc.ComputeChecksum(frame, 3, total - 6);
                    // The stored CRC is big-endian, in the two bytes just before the end byte.
                    if (frame[total - 1] != NPacket.EndByte || crc != ((frame[total - 3] << 8) | frame[total - 2]))
                    {
                        _buffer.RemoveAt(0);
                        continue;
                    }
                    _buffer.RemoveRange(0, total);
                    frames.Add(frame);
                }
            }

            // Frames are raised in arrival order after the lock is released, so a slow handler
            // does not block other Receive calls.
            foreach (byte[] frame in frames)
            {
                if (PacketReceived != null)
                    PacketReceived(this, new BytesReceiveEventArgs(frame, DateTime.Now));
            }
        }
    }

    /// <summary>
    /// Pairs a decoded packet with the time it was received.
    /// </summary>
    public class NPacketReceivedEventArgs : EventArgs
    {
        public NPacket Packet { get; private set; }
        public DateTime TimeStamp { get; private set; }

        public NPacketReceivedEventArgs(NPacket packet, DateTime timeStamp)
        {
            Packet = packet;
            TimeStamp = timeStamp;
        }
    }
}
