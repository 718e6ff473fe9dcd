namespace TalbeNia.Shared.NASA
{
    /// <summary>
    /// Message numbers that the views send.
    /// </summary>
    public enum EnumIdTable : ushort
    {
        STR_IN_FSV_TABLE_INFORMATION = 0x4612
    }
}
