/*
 * Models the three-byte packet header: a flags byte, a type byte and a packet number. The first
 * byte holds the packet-information flag in bit 7, the protocol version in bits 5-6 and the retry
 * count in bits 3-4. The second byte holds the packet type in its high nibble and the data type in
 * its low nibble. Encode writes these bytes into an array, the static helpers write the first two
 * through NPacket.Write, and Decode reads them back from fixed offsets in a received packet.
 */
using System;

namespace TalbeNia.Shared.NASA
{
    public class NCommand
    {
        // Member Variables
        #region "> Member Variables" 
        // Encoded Variables
        private bool _packetInformation = true;                 // Indicates packet Information field is in the packet. It is always 1.
        /// <summary>
        /// The header has two bits for this field, so only the values 0 to 3 survive encoding.
        /// </summary>
        private byte _protocolVersion = 2;                       // Indicates version of NASA Protocol. Current version is 2
        /// <summary>
        /// The header also has two bits for this field. A value above 3 spills into the version
        /// bits when encoded; for example, 4 &lt;&lt; 3 sets bit 5.
        /// </summary>
        private byte _retryCount = 0;                           // Indicates current retry count. 
        private NPacketType _packetType;                        // Indicates packet type
        private NDataType _dataType;                            // Indicates packet data type
        private byte _packetNumber;                            // Indicates a serial number of packet. 

        // Private Command Properties
        private bool _isTryOnce = false;                        // Indicate this message is tried sending one time.
        #endregion

        // Properties
        #region " > Properties"
        public bool PacketInformation
        {
            get { return _packetInformation; }
            set { _packetInformation = value; }
        }
        public byte ProtocolVersion
        {
            get { return _protocolVersion; }
            set { _protocolVersion = value; }
        }
        public byte RetryCount
        {
            get  { return _retryCount; }
            set { _retryCount = value; }
        }
        public bool IsTryOnce
        {
            get { return _isTryOnce; }
            set { _isTryOnce = value; }
        }
        public NPacketType PacketType
        {
            get { return _packetType; } 
            set { _packetType = value; }
        }
        public NDataType DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }
        /// <summary>
        /// Read-only from outside; it is set only by a constructor or by Decode.
        /// </summary>
        public byte PacketNumber { get { return _packetNumber; } }
        #endregion
        // Constructor
        #region " > Constructor"
        public NCommand(byte retryCount, NPacketType packetType, NDataType dataType, byte packetNumber)
        {
            _retryCount = retryCount;
            _packetType = packetType;
            _dataType = dataType;
            _packetNumber = packetNumber;
        }

        /// <summary>
        /// Asks NPacket for a packet number; Decode uses this constructor and then overwrites that
        /// number with the received one.
        /// </summary>
        public NCommand()
        {
            _packetType = NPacketType.StandBy;
            _packetNumber = NPacket.GetPacketNumber();
        }
        #endregion
        /// <summary>
        /// Writes three bytes from index onward, so the caller must leave room for them. With the
        /// defaults (flag set, version 2, retry 0), the first byte is 0x80 + 0x40 + 0 = 0xC0.
        /// </summary>
        public void Encode(byte[] packet, int index)
        {
            Int16 pi = (Int16)(Convert.ToInt16(_packetInformation) << 7);

            packet[index++] = (byte)(pi + (_protocolVersion << 5) + (_retryCount << 3));
            // Both enum values must fit in four bits, or the packet type's high bits are lost and
            // the data type overlaps into the type nibble.
            packet[index++] = (byte)(((byte)_packetType << 4) + ((byte)_dataType));
            packet[index] = _packetNumber;
        }

        // Inner Methods
        // Encode 
        #region " > Inner Methods - Encode"
        private static void EncodeFirstByte(NPacket packet, int retryCount)
        {
            // 0xC0 is the same first byte Encode produces for the flag set, version 2 and retry 0;
            // the retry count is then ORed into bits 3-4.
            byte b = 0xC0;  // 1 for packet information, 10 for 2nd version, 0 for retry count
            byte mask = (byte)(Convert.ToByte(retryCount) << 3);
            b |= mask;
            
            packet.Write(b);

        }
        private static void EncodeSecondByte(NPacket packet, NPacketType pt, NDataType dt)
        {
            // Uses the same nibble layout as Encode's second byte; ORing and adding give the same
            // byte when both values fit their nibbles.
            byte b = (byte)(((byte)pt << 4) | (byte)dt);
            packet.Write(b);
        }
        #endregion

        // Decode
        #region " > Inner Methods - Decode"
        public static NCommand Decode(byte[] packet, int index)
        {
            // The index argument is not used; the header is always read from offsets 9, 10 and 11,
            // with the masks matching Encode's bit layout.
            NCommand command = new NCommand();

            int packInfo = (packet[9] & 0x80) >> 7;
            if (packInfo == 1)
            {
                command._packetInformation = true;
            }
            else
            {
                command._packetInformation = false;
            }

            // For example, a first byte of 0xC8 decodes to the flag set, version 2 and retry count
            // 1.
            command._protocolVersion = (byte)((packet[9] & 0x60) >> 5);
            command._retryCount = (byte)((packet[9] & 0x18) >> 3);
            command._packetType = (NPacketType)((packet[10] & 0xf0) >> 4);
            command._dataType = (NDataType)(packet[10] & 0x0f);
            command._packetNumber = packet[11];

            return command;
        }
        #endregion
        // Show
        #region " > Inner Methods - Show"
        public override string ToString()
        {
            // Builds a one-line text of all six header fields.
            string data = "";
            data += "PI: " + _packetInformation.ToString();
            data += ", PV: " + _protocolVersion.ToString();
            data += ", RC: " + _retryCount.ToString();
            data += ", PT: " + _packetType.ToString();
            data += ", DT: " + _dataType.ToString();
            data += ", Packet# " + _packetNumber.ToString();

            return data;
        }
        #endregion
    }
}
