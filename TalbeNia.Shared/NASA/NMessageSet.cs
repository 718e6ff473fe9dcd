namespace TalbeNia.Shared.NASA
{
    /// <summary>
    /// One message of a packet: its number, and either a value or a byte structure.
    /// </summary>
    public class NMessageSet
    {
        public ushort MessageNumber { get; set; }
        public int MsgValue { get; set; }
        public byte[] Structure { get; set; }

        public NMessageSet(ushort messageNumber, int msgValue)
        {
            MessageNumber = messageNumber;
            MsgValue = msgValue;
        }

        public NMessageSet(ushort messageNumber, byte[] structure)
        {
            MessageNumber = messageNumber;
            Structure = structure;
        }

        /// <summary>
        /// Bits 9 and 10 of the number give the value's size: 1, 2 or 4 bytes, or 3 for a
        /// structure.
        /// </summary>
        public int Kind
        {
            get { return (MessageNumber >> 9) & 0x03; }
        }
    }
}
