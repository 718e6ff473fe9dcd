using System;

namespace TalbeNia.Shared
{
    public enum MeasureType
    {
        None,
        Absolute,
        Temperature,
        Pressure,
        Percent,
        KiloWatt,
        JouleperGram
    }

    /// <summary>
    /// The units the tool shows values in. A rule's Unit text is the name of a MeasureType.
    /// </summary>
    public class Metric
    {
        private MeasureType _temperature = MeasureType.Temperature;
        private MeasureType _power = MeasureType.KiloWatt;

        public MeasureType Temperature
        {
            get { return _temperature; }
        }

        public MeasureType Power
        {
            get { return _power; }
        }

        /// <summary>
        /// An empty or unknown text gives None.
        /// </summary>
        public static MeasureType Parse(string unitText)
        {
            MeasureType unit;
            if (Enum.TryParse(unitText.Trim(), true, out unit))
                return unit;
            return MeasureType.None;
        }

        public static string ToString(MeasureType unit)
        {
            switch (unit)
            {
                case MeasureType.Temperature:
                    return "°C";
                case MeasureType.KiloWatt:
                    return "kW";
                default:
                    return string.Empty;
            }
        }
    }
}
