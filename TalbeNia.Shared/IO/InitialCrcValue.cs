/*
 * Choices for the value a CRC computation starts from, as passed to Crc16Ccitt.
 */
namespace TalbeNia.Shared.IO
{
    public enum InitialCrcValue : ushort
    {
        Zeros = 0
    }
}
