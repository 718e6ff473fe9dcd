namespace TalbeNia.Shared.IO
{
    public enum InitialCrcValue : ushort
    {
        Zeros = 0,
        NonZero1 = 0xffff,
        NonZero2 = 0x1D0F
    }
}
