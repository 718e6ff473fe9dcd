/*
 * Computes a table-driven CRC-16 with polynomial 0x1021 (4129), processing bits from the most
 * significant end, with no reflection and no final XOR. The constructor stores the chosen start
 * value and fills the 256-entry table once. Both ComputeChecksum overloads then start from that
 * value and fold in one byte per step.
 */
namespace TalbeNia.Shared.IO
{
    public class Crc16Ccitt
    {
        const ushort poly = 4129;
        ushort[] table = new ushort[256];
        ushort initialValue = 0;

        public ushort ComputeChecksum(byte[] bytes)
        {
            ushort crc = this.initialValue;
            for (int i = 0; i < bytes.Length; ++i)
            {
                // The top byte of crc XOR the data byte selects the table entry. The ushort cast
                // drops the bits shifted out past 16.
                crc = (ushort)((crc << 8) ^ table[((crc >> 8) ^ (0xff & bytes[i]))]);
            }
            return crc;
        }
        /// <summary>
        /// startIndex + length must not pass the end of the array.
        /// </summary>
        public ushort ComputeChecksum(byte[] bytes, int startIndex, int length)
        {
            ushort crc = this.initialValue;
            for (int i = startIndex; i < (startIndex + length); ++i)
            {
                crc = (ushort)((crc << 8) ^ table[((crc >> 8) ^ (0xff & bytes[i]))]);
            }
            return crc;
        }

        public Crc16Ccitt(InitialCrcValue initialValue)
        {
            this.initialValue = (ushort)initialValue;

            ushort temp, a;
            for (int i = 0; i < table.Length; ++i)
            {
                temp = 0;
                a = (ushort)(i << 8);
                for (int j = 0; j < 8; ++j)
                {
                    // Eight shift steps per entry apply the polynomial whenever the top bit of
                    // temp XOR a is set.
                    if (((temp ^ a) & 0x8000) != 0)
                    {
                        temp = (ushort)((temp << 1) ^ poly);
                    }
                    else
                    {
                        temp <<= 1;
                    }

                    a <<= 1;
                }
                table[i] = temp;
            }
        }
    }
}
