using System;
using System.Globalization;

namespace TalbeNia.Shared.NASA
{
    /// <summary>
    /// A unit address on the bus: class, channel and set address, one byte each, shown as
    /// "CC.HH.AA" in hex.
    /// </summary>
    public class NAddress
    {
        public enum AddressClass : byte
        {
            OuterUnit = 0x10,
            EHS = 0x20,
            H1Control = 0x21,
            ServiceTool = 0x80
        }

        public AddressClass Class { get; set; }
        public byte Channel { get; set; }
        public byte SetAddress { get; set; }

        public int Key
        {
            get { return ((byte)Class << 16) | (Channel << 8) | SetAddress; }
        }

        public NAddress(AddressClass addressClass, byte channel, byte setAddress)
        {
            Class = addressClass;
            Channel = channel;
            SetAddress = setAddress;
        }

        public static NAddress GetMyAddress()
        {
            return new NAddress(AddressClass.ServiceTool, 0x00, 0x01);
        }

        /// <summary>
        /// The class field is always hex; the other two are hex or decimal as asked.
        /// </summary>
        public static NAddress Parse(string text, bool hex)
        {
            string[] fields = text.Split('.');
            NumberStyles style = hex ? NumberStyles.HexNumber : NumberStyles.Integer;
            return new NAddress((AddressClass)byte.Parse(fields[0], NumberStyles.HexNumber),
                byte.Parse(fields[1], style), byte.Parse(fields[2], style));
        }

        public NAddress Clone()
        {
            return new NAddress(Class, Channel, SetAddress);
        }

        public override string ToString()
        {
            return ((byte)Class).ToString("X2") + "." + Channel.ToString("X2") + "." + SetAddress.ToString("X2");
        }
    }
}
