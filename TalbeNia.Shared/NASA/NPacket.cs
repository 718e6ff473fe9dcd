/*
 * Builds and reads bus frames. A packet is filled through Create or its properties, and Encode
 * lays it out byte by byte into _frame. Encode then fills in the length and appends the CRC and
 * end byte. Decode reverses this for a frame whose length and CRC have already been checked. A
 * lock-guarded counter, shared by the whole process, numbers outgoing packets so that
 * CommunicationService can match each Response to its request.
 */
using System.Collections.Generic;
using TalbeNia.Shared.IO;

namespace TalbeNia.Shared.NASA
{
    /// <summary>
    /// One frame of the bus: start byte, two length bytes (the frame less its start and end
    /// bytes), source and destination address, the three command bytes, the message count, the
    /// messages, a CRC-16 over everything between the length and the CRC, and the end byte.
    /// </summary>
    public class NPacket
    {
        public const byte StartByte = 0x32;
        public const byte EndByte = 0x34;
        /// <summary>Start, length, addresses, command, count, CRC and end.</summary>
        public const int MinimumLength = 16;

        private static readonly object _counterLock = new object();
        private static byte _packetCounter;
        /// <summary>
        /// Encode replaces this list on every call. It is null until Encode first runs, so Write
        /// works only during or after an Encode.
        /// </summary>
        private List<byte> _frame;

        public NAddress Sa { get; set; }
        public NAddress Da { get; set; }
        public NCommand Command { get; set; }
        public List<NMessageSet> MessageSetList { get; private set; }

        public NPacket()
        {
            MessageSetList = new List<NMessageSet>();
        }

        public static byte GetPacketNumber()
        {
            lock (_counterLock)
            {
                // The lock stops two senders from getting the same number. The first number handed
                // out is 1, and after 255 the counter wraps to 0 without an overflow error.
                return unchecked(++_packetCounter);
            }
        }

        public static NPacket Create(NAddress da, NPacketType packetType, NDataType dataType)
        {
            NPacket packet = new NPacket();
            // The source is always this program's own address, and every Create call takes a fresh
            // packet number.
            packet.Sa = NAddress.GetMyAddress();
            packet.Da = da;
            packet.Command = new NCommand(0, packetType, dataType, GetPacketNumber());
            return packet;
        }

        public static NPacket Create(NAddress da, NPacketType packetType, NDataType dataType, ushort messageNumber, byte[] structure)
        {
            NPacket packet = Create(da, packetType, dataType);
            packet.MessageSetList.Add(new NMessageSet(messageNumber, structure));
            return packet;
        }

        public void Write(byte value)
        {
            _frame.Add(value);
        }

        public byte[] Encode()
        {
            _frame = new List<byte>();
            Write(StartByte);
            // These two bytes hold places for the length, which is filled in once the body size is
            // known.
            Write(0);
            Write(0);
            WriteAddress(Sa);
            WriteAddress(Da);
            byte[] command = new byte[3];
            Command.Encode(command, 0);
            foreach (byte b in command)
                Write(b);
            Write((byte)MessageSetList.Count);
            foreach (NMessageSet message in MessageSetList)
            {
                Write((byte)(message.MessageNumber >> 8));
                Write((byte)message.MessageNumber);
                // A Kind 3 message writes its structure bytes as they are. Any other Kind writes a
                // fixed-size value of 1 << Kind bytes.
                if (message.Kind == 3)
                {
                    foreach (byte b in message.Structure)
                        Write(b);
                }
                else
                {
                    int size = 1 << message.Kind;
                    // Bytes go most significant first. For example, Kind 1 gives size 2, so the
                    // shifts are 8 and then 0.
                    for (int shift = (size - 1) * 8; shift >= 0; shift -= 8)
                        Write((byte)(message.MsgValue >> shift));
                }
            }
            // The length leaves out the start and end bytes but includes the two CRC bytes still
            // to come. With no messages, _frame holds 13 bytes here, so the length is 14 and the
            // finished frame is 16 bytes. That is MinimumLength: 1 start + 2 length + 3 + 3
            // address + 3 command + 1 count + 2 CRC + 1 end.
            int length = _frame.Count + 3 - 2;
            _frame[1] = (byte)(length >> 8);
            _frame[2] = (byte)length;
            // The CRC is computed over index 3 to the end of the body, skipping the start and
            // length bytes, to match the tokenizer's check.
            ushort crc = new Crc16Ccitt(InitialCrcValue.Zeros).ComputeChecksum(_frame.ToArray(), 3, _frame.Count - 3);
            Write((byte)(crc >> 8));
            Write((byte)crc);
            Write(EndByte);
            return _frame.ToArray();
        }

        private void WriteAddress(NAddress address)
        {
            // Each address takes three bytes, in the order class, channel and set address. Decode
            // reads them back in the same order.
            Write((byte)address.Class);
            Write(address.Channel);
            Write(address.SetAddress);
        }

        /// <summary>
        /// Reads a whole frame whose length and CRC have been checked.
        /// </summary>
        public static NPacket Decode(byte[] frame)
        {
            NPacket packet = new NPacket();
            // The header has fixed offsets: 0 start, 1–2 length, 3–5 source, 6–8 destination, 9–11
            // command, 12 message count. Messages begin at 13.
            packet.Sa = new NAddress((NAddress.AddressClass)frame[3], frame[4], frame[5]);
            packet.Da = new NAddress((NAddress.AddressClass)frame[6], frame[7], frame[8]);
            packet.Command = NCommand.Decode(frame, 9);
            int crcIndex = frame.Length - 3;
            int index = 13;
            // The loop follows the count byte, but it also stops once fewer than two bytes remain
            // before the CRC.
            for (int i = 0; i < frame[12] && index + 2 <= crcIndex; i++)
            {
                ushort number = (ushort)((frame[index] << 8) | frame[index + 1]);
                index += 2;
                NMessageSet message = new NMessageSet(number, 0);
                // A structure message takes every byte left before the CRC and then moves index to
                // the CRC. So it always ends the loop and can only be the last message read.
                if (message.Kind == 3)
                {
                    message.Structure = new byte[crcIndex - index];
                    System.Array.Copy(frame, index, message.Structure, 0, message.Structure.Length);
                    index = crcIndex;
                }
                else
                {
                    // Shifts in one byte per step, most significant first. For example, starting
                    // from 0, Kind 1 reads 0x01 and then 0x2C, giving 300.
                    for (int n = 0; n < (1 << message.Kind); n++)
                        message.MsgValue = (message.MsgValue << 8) | frame[index++];
                }
                packet.MessageSetList.Add(message);
            }
            return packet;
        }
    }
}
