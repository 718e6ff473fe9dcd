/*
 * Holds one setting record decoded from a fixed-layout byte record, and builds the 15-byte write
 * packet for a new value. Parse reads the big-endian id, a usage flag, a type code, a step and
 * signed 16-bit min, max and current values, then applies per-id overrides to the type and
 * scaling. GetValueString formats a value according to the resulting type, and MakeWriteData
 * encodes ChangeValue with the inverse of the scaling Parse used. Parse only acts when the
 * record's id equals Id, so Id must be set before parsing, which the byte[] constructor does.
 */
using System;

namespace TalbeNia.Shared.NASA
{
    public class FsvInfo
    {
        /// <summary>
        /// Put into ChangeValue by the default and id constructors to mark that no new value has
        /// been chosen yet.
        /// </summary>
        public static readonly int VALUE_INVALID = 0xFFFFFF;

        public int Id { get; set; }
        public FSVDataType Type { get; set; }
        public bool Used { get; set; }
        public double Step { get; set; }
        public double Min { get; set; }
        public double Max { get; set; }
        public double CurrentValue { get; set; }
        public double ChangeValue { get; set; }

        public bool SupportSimpleSetting { get; set; }

        public int TempUnit { get; set; }

        public bool IsValid
        {
            // Only the default constructor's Id of -1 makes this false; an id taken from data or
            // passed in counts as valid.
            get { return (Id == -1) ? false : true; }
        }
        public FsvInfo()
        {
            Id = -1;
            Type = FSVDataType.None;
            Used = false;
            Step = 0.0;
            Min = 0.0;
            Max = 0.0;
            CurrentValue = 0.0;
            ChangeValue = VALUE_INVALID;
        }
        /// <summary>
        /// With null data, Id stays 0 and Parse returns at once. Unlike the other two constructors,
        /// this one leaves ChangeValue at 0 rather than VALUE_INVALID.
        /// </summary>
        public FsvInfo(byte[] data)
        {
            // The id is taken from the record itself, so that Parse accepts it.
            if (data != null)
                Id = (data[0] << 8) + data[1];
            Parse(data);
        }
        public FsvInfo(int id)
        {
            Id = id;
            Type = FSVDataType.None;
            Used = false;
            Step = 0.0;
            Min = 0.0;
            Max = 0.0;
            CurrentValue = 0.0;
            ChangeValue = VALUE_INVALID;
        }

        public string GetValueString(double cValue)
        {
            string temp = "";
            // The integer part selects the name, with the raw value kept in brackets; for example,
            // 3 gives "Wednesday [3]", and 7 gives "Everyday [7]". Any value outside 0 to 7 gives
            // an empty string.
            if (Type == FSVDataType.DayOfWeek)
            {
                switch ((int)cValue)
                {
                    case 0:
                        temp = "Sunday [" + cValue + "]";
                        break;
                    case 1:
                        temp = "Monday [" + cValue + "]";
                        break;
                    case 2:
                        temp = "Tuesday [" + cValue + "]";
                        break;
                    case 3:
                        temp = "Wednesday [" + cValue + "]";
                        break;
                    case 4:
                        temp = "Thursday [" + cValue + "]";
                        break;
                    case 5:
                        temp = "Friday [" + cValue + "]";
                        break;
                    case 6:
                        temp = "Saturday [" + cValue + "]";
                        break;
                    case 7:
                        temp = "Everyday [" + cValue + "]";
                        break;
                    default:
                        temp = "";
                        break;

                }
            }
            else
            {
                // For example, a step of 0.5 shows 22.5 as "22.5". With a whole step, "F0" rounds,
                // so 22.5 would show as "22" or "23" rather than being truncated.
                if (IsDoubleType()) temp = cValue.ToString("F1");
                else temp = cValue.ToString("F0");
            }
             return temp;
        }

        public string GetCurrentValueString()
        {
            return GetValueString(CurrentValue);
        }
        public bool IsDoubleType()
        {
            // A step with any fractional part, such as 0.1 or 1.5, counts as decimal; a step of 1
            // or 10 does not.
            if (Step - (int)Step != 0) return true;
            return false;
            
        }
        public void Parse(byte[] data)
        {
            if (data == null) return;
        
            // Bytes 0 and 1 hold the id high byte first; for example, 0x0B and 0xD2 give 3026. A
            // record for another id is ignored and leaves every field unchanged.
            int id = (data[0] << 8) + data[1];
            if (id != Id)
                return;
            // A byte 2 value of 254 or 255 marks the setting as not supported, and the method
            // returns before step and values are read, so those keep their earlier values.
            if ((data[2] == 254) || (data[2] == 255))
            {
                Used = false;
                Type = FSVDataType.NotSupported;
                return;
            }
            // Only a byte 2 value of 1 means used.
            Used = (data[2] == 1) ? true : false;

            switch (data[4])
            {
                case 0x00:
                    Type = FSVDataType.None;
                    break;
                case 0x01:
                    Type = FSVDataType.Temperature;
                    break;
                case 0x02:
                    Type = FSVDataType.Hour;
                    break;
                case 0x03:
                    Type = FSVDataType.Minute;
                    break;
                case 0x04:
                    Type = FSVDataType.DayOfWeek;
                    break;
                default:
                    Type = FSVDataType.None;
                    break;
            }

            // These overrides replace the type decoded from byte 4 for particular ids. The scaling
            // below still follows the raw byte 4, not the overridden Type.
            if (Id == 3026)
            {
                Type = FSVDataType.Minute;
            }
            else if (Id == 3043)
            {
                Type = FSVDataType.Hour;
            }
            else if (Id == 3081 || Id == 3082 || Id == 3083)
            {
                Type = FSVDataType.kW;
            }
            else if (Id == 3085 || Id == 3086)
            {
                Type = FSVDataType.W;
            }

            // Step is byte 3 in tenths, and the values are signed tenths; for example, bytes 0x00
            // and 0xDC give 220, which is 22.0. Reading TempUnit from byte 12 means a temperature
            // record needs at least 13 bytes.
            if (data[4] == 0x01) //Temperature
            {
                Step = data[3] * 0.1; //Resolution
                Min = ConvertTemperature(data[5], data[6]);
                Max = ConvertTemperature(data[7], data[8]);
                CurrentValue = ConvertTemperature(data[9], data[10]);
                TempUnit = data[12];
            }
            else
            {
                // These two ids carry the step and values in units of ten, so a raw 5 becomes 50.
                // MakeWriteData divides by ten again.
                if (Id == 3052 || Id == 4046)
                {
                    Step = data[3] * 10;
                    Min = ConvertDouble(data[5], data[6])*10;
                    Max = ConvertDouble(data[7], data[8])*10;
                    CurrentValue = ConvertDouble(data[9], data[10])*10;
                }
                else
                {
                    Step = data[3];
                    Min = ConvertDouble(data[5], data[6]);
                    Max = ConvertDouble(data[7], data[8]);
                    CurrentValue = ConvertDouble(data[9], data[10]);
                }

                // A range of exactly 0 to 1 turns any non-temperature setting into Boolean, even
                // after the per-id overrides above.
                if (Min == 0 && Max == 1) Type = FSVDataType.Boolean;
            }
        }
        public byte[] MakeWriteData()
        {
            // Bytes 0 and 1 hold the id, byte 11 is the write command, and bytes 12 and 13 hold
            // the value high byte first. All other bytes stay zero.
            byte[] packet = new byte[15];
            packet[0] = (byte)((Id >> 8) & 0xff);
            packet[1] = (byte)(Id & 0xff);

            packet[11] = 0x01;//command =  write

            int val;
                if (Type == FSVDataType.Temperature)
                {
                    // Casting truncates toward zero; for example, 22.5 gives 225, which is 0x00
                    // and 0xE1, and -5.0 gives -50, which is 0xFF and 0xCE. That two's-complement
                    // pair is what ConvertTemperature reads back as -5.0.
                    val = (int)(ChangeValue * 10);
                    packet[12] = (byte)((val >> 8) & 0xff);
                    packet[13] = (byte)(val & 0xff);
                }
                else
                {
                    if (Id == 3052 || Id == 4046)
                    {
                        // This reverses Parse's multiplication by ten: 50 is written as 5, and 55
                        // truncates to 5.
                        val = (int)(ChangeValue * 0.1);
                        packet[12] = (byte)((val >> 8) & 0xff);
                        packet[13] = (byte)(val & 0xff);
                    }
                    else
                    {
                        val = (int)ChangeValue;
                        packet[12] = (byte)((val >> 8) & 0xff);
                        packet[13] = (byte)(val & 0xff);
                    }
                }
            return packet;
        }

        private static double ConvertTemperature(byte d1, byte d2)
        {
            // Casting to Int16 makes the pair signed, so 0xFF and 0xCE give -50, which is -5.0.
            return (Int16)((d1 << 8) | (d2 & 0xFF)) * 0.1;
        }
        private static double ConvertDouble(byte d1, byte d2)
        {
            // This is the same signed read as ConvertTemperature, without the tenths scaling.
            return (Int16)((d1 << 8) | (d2 & 0xFF));
        }
    }
}
