/*
 * Byte-sized codes for a packet's type and its data type on the bus, plus the kinds of value an
 * FSV setting can hold. From kW on, the FSVDataType values are implicit and count up from 5, so kW
 * is 5 and Int16 is 12.
 */
namespace TalbeNia.Shared.NASA
{
    public enum NPacketType : byte
    {
        StandBy = 0,
        Notification = 1,
        Request = 2,
        Response = 3,
        Set = 4
    }

    public enum NDataType : byte
    {
        NValue = 0,
        Update = 1,
        UnsignedNumericalValue = 2
    }

    public enum FSVDataType
    {
        None = 0,
        Temperature = 1,
        Hour = 2,
        Minute = 3,
        DayOfWeek = 4,
        kW,
        W,
        Boolean,
        NotSupported,
        Enum,
        Power,
        UnsignedInt16,
        Int16
    }
}
